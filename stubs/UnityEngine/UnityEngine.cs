// A plain stand-in for the Unity engine, which can't be had here: only the members that the
// game's code calls, with the engine behaviour that code relies on. There is no renderer, input
// or sound device; Engine.cs beside this file runs the frames for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static void Destroy(GameObject obj)
        {
            obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            // Only the object's own active flag is checked here, so a component under an inactive
            // parent is still found, unlike Unity, which skips objects that are inactive in the
            // hierarchy.
            return Engine.objects.Where(go => go.activeSelf && !Engine.IsGone(go))
                .SelectMany(go => go.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        public readonly Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();
        internal bool destroyed;
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity would also call OnEnable or OnDisable on the
            // object's behaviours.
            activeSelf = value;
        }

        // As Unity's serializer does for scene objects, null arrays and strings come in empty; then Awake runs.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;

            foreach (var field in typeof(T).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) || field.GetValue(component) != null) continue;

                if (field.FieldType.IsArray) field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                else if (field.FieldType == typeof(string)) field.SetValue(component, "");
            }

            components.Add(component);
            // In this stub, Awake runs even when the object is inactive, unlike Unity, which holds
            // Awake back until the GameObject first becomes active.
            Engine.Call(component, "Awake");

            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Transform : Component
    {
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var method = GetType().GetMethod(methodName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
            Coroutine coroutine = new Coroutine { owner = this, routine = (IEnumerator)method.Invoke(this, null) };

            Engine.coroutines.Add(coroutine);
            coroutine.Step();

            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Engine.coroutines)
            {
                if (coroutine.owner == this) coroutine.done = true;
            }
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        float resumeAt;
        Coroutine waitFor;

        internal bool Ready { get { return !done && Time.time >= resumeAt && (waitFor == null || waitFor.done); } }

        internal void Step()
        {
            // A coroutine on a deactivated but not destroyed object keeps stepping here, unlike
            // Unity, which stops a behaviour's coroutines when its GameObject is deactivated.
            if (Engine.IsGone(owner.gameObject) || !routine.MoveNext())
            {
                done = true;
                return;
            }

            WaitForSeconds wait = routine.Current as WaitForSeconds;
            resumeAt = wait != null ? Time.time + wait.seconds : 0;
            waitFor = routine.Current as Coroutine;
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        internal string sceneName;

        public bool isDone { get; internal set; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static string GetString(string key)
        {
            object value;
            return prefs.TryGetValue(key, out value) && value is string ? (string)value : "";
        }

        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }

        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }

        public static bool HasKey(string key)
        {
            return prefs.ContainsKey(key);
        }

        public static void Save()
        {
        }
    }

    public enum SystemLanguage { English }

    public static class Application
    {
        static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "RussGame");

        // The host may point it elsewhere; the folder is made when it is used.
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        /// <summary>
        /// Always English in this stub, unlike Unity, which reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

        public static void Quit()
        {
            // Only sets a flag that ends Engine.Run, unlike Unity, which closes the player.
            Engine.quit = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    // A blank placeholder: no art ships.
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    // There is no sound device: it records what plays.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    public struct Color32
    {
        public byte r, g, b, a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}
