// Stand-in for the Unity engine, not the engine: scenes that are loaded, made active and unloaded.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public class Scene
    {
        public string name { get; internal set; }

        public bool isLoaded { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly List<Scene> s_loaded = new List<Scene>();
        private static Scene s_active;
        internal static readonly Scene DontDestroyOnLoadScene = new Scene { name = "DontDestroyOnLoad", isLoaded = true };

        public static int sceneCount
        {
            get { return s_loaded.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return s_loaded[index];
        }

        public static Scene GetActiveScene()
        {
            if (s_active == null) LoadScene("Untitled");
            return s_active;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// Loads at once here; Unity completes LoadScene on the next frame.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var loaded in s_loaded.ToArray()) Unload(loaded);
            }
            var scene = new Scene { name = sceneName, isLoaded = true };
            s_loaded.Add(scene);
            if (mode == LoadSceneMode.Single) s_active = scene;
        }

        /// <summary>
        /// Unloads at once and returns nothing; Unity unloads over later frames and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadSceneAsync(string sceneName)
        {
            var scene = s_loaded.Find(s => s.name == sceneName);
            if (scene != null) Unload(scene);
        }

        private static void Unload(Scene scene)
        {
            s_loaded.Remove(scene);
            GameObject.DestroyScene(scene);
            scene.isLoaded = false;
            if (s_active == scene) s_active = s_loaded.Count > 0 ? s_loaded[0] : null;
        }
    }
}
