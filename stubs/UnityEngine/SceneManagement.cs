// A plain stand-in for Unity's scene loading: the load is done at the next frame (Engine.cs).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Engine.pendingLoad = new AsyncOperation { sceneName = sceneName };
            return Engine.pendingLoad;
        }
    }
}
