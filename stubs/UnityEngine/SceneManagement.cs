// Stand-in for the engine's scene management: scenes the host registers by name and build index.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        internal Scene(int handle) { this.handle = handle; }
        public string name => handle == Engine.currentScene ? Engine.activeSceneName : handle == Engine.dontDestroyScene ? "DontDestroyOnLoad" : "";
        public int buildIndex => handle == Engine.currentScene ? Engine.activeSceneIndex : -1;
        public bool isLoaded => handle == Engine.currentScene || handle == Engine.dontDestroyScene;
        public bool IsValid() => isLoaded;
        public GameObject[] GetRootGameObjects() { int h = handle; return Engine.allObjects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneHandle == h).ToArray(); }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static int sceneCountInBuildSettings => Enumerable.Range(0, 64).Count(i => Engine.SceneName(i) != null);
        internal static void RaiseLoaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        public static Scene GetActiveScene() => new Scene(Engine.currentScene);
        public static void LoadScene(int index) => Engine.RequestScene(index);
        public static void LoadScene(string name) => Engine.RequestScene(IndexOf(name));
        /// <summary>
        /// The mode is dropped, so an additive load replaces the scene here, unlike Unity, which
        /// keeps loaded scenes open for Additive.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode) => LoadScene(name);
        public static void LoadScene(int index, LoadSceneMode mode) => LoadScene(index);
        public static AsyncOperation LoadSceneAsync(int index) => Engine.RequestScene(index);
        public static AsyncOperation LoadSceneAsync(string name) => Engine.RequestScene(IndexOf(name));
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) => LoadSceneAsync(name);
        static int IndexOf(string name) => Enumerable.Range(0, 64).FirstOrDefault(i => Engine.SceneName(i) == name, -1);
    }
}
