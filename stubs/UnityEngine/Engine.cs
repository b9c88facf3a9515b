// A plain stand-in for the Unity engine's player loop, for the host (example/ and tests/): it
// registers what each scene holds, loads the first scene and runs frames of game time.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        const float frameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static AsyncOperation pendingLoad;
        internal static bool quit;

        public static string scene { get; private set; }

        // Scenes are engine assets: the host gives, per name, the code that builds what the scene holds.
        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void LoadFirstScene(string name)
        {
            scene = name;
            scenes[name]();
        }

        // Runs frames for that span of game time (at time scale 1), or until the condition holds or the game quits.
        public static void Run(float seconds, Func<bool> until = null)
        {
            for (int i = 0; i < seconds / frameTime && !quit && (until == null || !until()); i++)
            {
                Frame();
            }
        }

        public static void Clear()
        {
            objects.Clear();
            coroutines.Clear();
            scenes.Clear();
            PlayerPrefs.prefs.Clear();
            pendingLoad = null;
            scene = null;
            quit = false;
            Time.time = 0;
            Time.timeScale = 1;
        }

        internal static bool IsGone(GameObject go)
        {
            return go.destroyed || (go.transform.parent != null && IsGone(go.transform.parent.gameObject));
        }

        internal static void Call(Component component, string method)
        {
            var info = component.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            if (info != null) info.Invoke(component, System.Reflection.BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        static void Frame()
        {
            Time.time += frameTime * Time.timeScale;

            AsyncOperation load = pendingLoad;
            if (load != null)
            {
                pendingLoad = null;
                foreach (GameObject go in objects)
                {
                    if (go.transform.parent == null && !go.kept) go.destroyed = true;
                }

                scene = load.sceneName;
                scenes[scene]();
                load.isDone = true;
            }
            objects.RemoveAll(IsGone);

            foreach (MonoBehaviour behaviour in objects.Where(go => go.activeSelf).SelectMany(go => go.components).OfType<MonoBehaviour>().ToList())
            {
                if (behaviour.started || IsGone(behaviour.gameObject)) continue;

                behaviour.started = true;
                Call(behaviour, "Start");
            }

            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutine.Ready) coroutine.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
