/*
 * Stand-in for the Unity engine: scenes. No scene files: a load runs the code that the host
 * registered for the name with Engine.RegisterScene. Loads and unloads take effect at the end
 * of the frame.
 */
namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal bool loaded = true;
        internal SceneData(string name) { this.name = name; }
    }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.Later(() => Engine.Load(sceneName, true)); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Engine.Later(() => Engine.Load(sceneName, mode == LoadSceneMode.Single));
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return Engine.Later(() => Engine.Unload(GetSceneByName(sceneName).data));
        }

        public static Scene GetSceneByName(string name) { return new Scene(Engine.scenes.Find(s => s.name == name)); }
        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.activeScene = scene.data;
            return true;
        }
    }
}
