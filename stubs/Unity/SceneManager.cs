// Stand-in for UnityEngine.SceneManagement: scenes are built by the host's scene builder.
using System;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;
        readonly int index;
        internal readonly int handle;
        internal bool isLoadedField;

        internal Scene(string name, int buildIndex, int handle) { sceneName = name; index = buildIndex; this.handle = handle; isLoadedField = false; }

        public string name { get { return sceneName; } }
        public int buildIndex { get { return index; } }
        public bool isLoaded { get { int h = handle; return Engine.loadedScenes.Any(s => s.handle == h); } }
        public bool IsValid() { return sceneName != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }

        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Engine.AllObjects().Where(g => g.scene.handle == h && g.transform.parent == null).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.handle == b.handle; }
        public static bool operator !=(Scene a, Scene b) { return a.handle != b.handle; }
        public override bool Equals(object o) { return o is Scene s && s.handle == handle; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void RaiseLoaded(Scene s, LoadSceneMode mode) { sceneLoaded?.Invoke(s, mode); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }

        public static int sceneCount { get { return Engine.loadedScenes.Count; } }
        public static int sceneCountInBuildSettings { get { return Engine.BuildScenes.Length; } }

        public static Scene GetActiveScene() { return Engine.ActiveScene; }

        /// <summary>
        /// Any scene is made active and true is returned; Unity returns false when the scene is not
        /// loaded.
        /// </summary>
        public static bool SetActiveScene(Scene scene)
        {
            Scene old = Engine.ActiveScene;
            Engine.ActiveScene = scene;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }

        public static Scene GetSceneAt(int index) { return Engine.loadedScenes[index]; }

        public static Scene GetSceneByName(string name) { return Engine.loadedScenes.FirstOrDefault(s => s.name == name); }

        public static void LoadScene(string sceneName) { Engine.QueueLoad(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex) { Engine.QueueLoad(Engine.SceneNameAt(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Engine.QueueLoad(Engine.SceneNameAt(sceneBuildIndex), mode); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.QueueLoad(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.QueueLoad(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Engine.QueueLoad(Engine.SceneNameAt(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Engine.QueueLoad(Engine.SceneNameAt(sceneBuildIndex), mode); }

        public static AsyncOperation UnloadSceneAsync(Scene scene) { return Engine.Unload(scene); }
        public static AsyncOperation UnloadSceneAsync(string name) { return Engine.Unload(GetSceneByName(name)); }
        public static AsyncOperation UnloadSceneAsync(int index) { return Engine.Unload(Engine.loadedScenes.FirstOrDefault(s => s.buildIndex == index)); }
        public static bool UnloadScene(string name) { UnloadSceneAsync(name); return true; }
    }
}
