// Stand-in for the Unity player's inner loop: object registry, life cycle calls, frames, Invoke, scene loads.
// The host program (player/) drives it: it sets the scene builder, feeds keys and calls Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(float at, Action action)> delayed = new List<(float, Action)>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        static int loading;
        static int nextHandle = 1;

        /// <summary>Builds the objects of a scene named in BuildScenes.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Scene names in build order (index 0 is the first scene).</summary>
        public static string[] BuildScenes = new string[0];
        /// <summary>Called at the start of every frame on the main thread (plug-ins hand their callbacks over here).</summary>
        public static event Action FrameHooks;
        public static bool QuitRequested;
        /// <summary>The last scene that was asked for and is not in the build.</summary>
        public static string MissingScene;
        public static string DeviceId = "0000";

        internal static Scene DontDestroyScene = new Scene("DontDestroyOnLoad", -1, -1);
        internal static Scene ActiveScene = new Scene("", -1, 0);
        internal static Scene loadingScene;
        internal static readonly List<Scene> loadedScenes = new List<Scene>();

        internal static Scene ActiveSceneForNew { get { return loading > 0 ? loadingScene : ActiveScene; } }

        internal static IEnumerable<GameObject> AllObjects() { return objects.Where(o => !o.destroyed).ToArray(); }

        internal static void Register(GameObject go) { objects.Add(go); }

        public static IEnumerable<GameObject> Objects { get { return AllObjects(); } }

        /// <summary>Web requests of WWW and UnityWebRequest still waiting for their answer.</summary>
        public static int WebRequestsInFlight { get { return WebClient.InFlight; } }

        internal static void Delay(float t, Action a) { delayed.Add((Time.time + t, a)); }

        // ---------- life cycle ----------
        internal static MethodInfo FindMethod(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) return m;
            }
            return null;
        }

        internal static string IteratorMethodName(IEnumerator routine)
        {
            string n = routine.GetType().Name;
            int a = n.IndexOf('<'), b = n.IndexOf('>');
            return a >= 0 && b > a ? n.Substring(a + 1, b - a - 1) : n;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                object r = m.Invoke(mb, null);
                if (r is IEnumerator e && !mb.destroyed) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void CallByName(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabledField && !mb.enabledCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (loading > 0) return;
            if (c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Wake(mb);
        }

        /// <summary>Awakens a freshly built or instantiated hierarchy, as Unity does once it is loaded.</summary>
        internal static void Awaken(GameObject root)
        {
            if (loading > 0) return;
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(false)) Wake(mb);
        }

        internal static void ActiveChanged(GameObject go, bool now)
        {
            if (loading > 0) return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (now) { if (mb.gameObject.activeInHierarchy) Wake(mb); }
                else if (mb.enabledCalled)
                {
                    mb.enabledCalled = false;
                    mb.StopAllCoroutines();
                    Call(mb, "OnDisable");
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (loading > 0 || !(b is MonoBehaviour mb)) return;
            if (value) Wake(mb);
            else if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
        }

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.enabledCalled) { mb.enabledCalled = false; Call(mb, "OnDisable"); }
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.Target == mb);
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        // ---------- Invoke ----------
        class InvokeEntry { public MonoBehaviour Target; public string Method; public float At; public float Repeat; }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { Target = mb, Method = method, At = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            invokes.RemoveAll(i => i.Target == mb && (method == null || i.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            return invokes.Any(i => i.Target == mb && (method == null || i.Method == method));
        }

        // ---------- scenes ----------
        internal static AsyncOperation QueueLoad(string name, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pendingLoads.Add((name, mode, op));
            return op;
        }

        internal static string SceneNameAt(int index) { return index >= 0 && index < BuildScenes.Length ? BuildScenes[index] : null; }

        internal static int BuildIndexOf(string name) { return Array.IndexOf(BuildScenes, name); }

        /// <summary>Loads a scene at once (the host's start); later loads wait for the next frame, as in Unity.</summary>
        public static void LoadNow(string name) { QueueLoad(name, LoadSceneMode.Single); ProcessLoads(); }

        static void ProcessLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var (name, mode, op) = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                if (SceneBuilder == null || name == null || BuildIndexOf(name) < 0)
                {
                    MissingScene = name;
                    Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                    continue;
                }
                var scene = new Scene(name, BuildIndexOf(name), nextHandle++);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in objects.ToArray())
                        if (go.scene.handle != DontDestroyScene.handle && go.transform.parent == null) DestroyNow(go);
                    loadedScenes.Clear();
                }
                loading++;
                loadingScene = scene;
                var before = new HashSet<GameObject>(objects);
                try { SceneBuilder(name); }
                finally { loading--; }
                MissingScene = null;
                scene.isLoadedField = true;
                loadedScenes.Add(scene);
                if (mode == LoadSceneMode.Single) ActiveScene = scene;
                foreach (GameObject go in objects.Where(o => !before.Contains(o) && o.transform.parent == null).ToArray()) Awaken(go);
                op.Finish();
                SceneManager.RaiseLoaded(scene, mode);
            }
        }

        internal static AsyncOperation Unload(Scene scene)
        {
            if (loadedScenes.Count == 1 && loadedScenes[0].handle == scene.handle)
            {
                Debug.LogError("The only loaded scene (" + scene.name + ") cannot be unloaded; it stays loaded.");
                return null;
            }
            var op = new AsyncOperation();
            foreach (GameObject go in objects.ToArray())
                if (go.scene.handle == scene.handle && go.transform.parent == null) DestroyNow(go);
            loadedScenes.RemoveAll(s => s.handle == scene.handle);
            if (ActiveScene.handle == scene.handle && loadedScenes.Count > 0) ActiveScene = loadedScenes[0];
            // Unloading destroys the scene's root objects and finishes the operation within this
            // call, unlike Unity's UnloadSceneAsync, which completes over later frames.
            op.Finish();
            SceneManager.RaiseUnloaded(scene);
            return op;
        }

        // ---------- the frame ----------
        /// <summary>Runs one frame of dt seconds of game time.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            ProcessLoads();
            FrameHooks?.Invoke();
            var behaviours = AllObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
            // Step has no physics and never calls FixedUpdate, unlike Unity.
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            foreach (MonoBehaviour mb in behaviours)
                foreach (Coroutine co in mb.coroutines.ToArray()) co.Step();
            RunTimers();
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            // OnGUI is called once per frame here, unlike Unity, which calls it once for each GUI
            // event, at least a layout and a repaint pass.
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && mb.isActiveAndEnabled) Call(mb, "OnGUI");
            GUILayout.EndFrame();
            foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            Input.EndFrame();
        }

        static void RunTimers()
        {
            foreach (var d in delayed.Where(x => x.at <= Time.time).ToArray()) { delayed.Remove(d); d.action(); }
            foreach (InvokeEntry i in invokes.Where(x => x.At <= Time.time).ToArray())
            {
                if (!invokes.Contains(i)) continue;
                if (i.Repeat > 0f) i.At += i.Repeat; else invokes.Remove(i);
                if (i.Target.destroyed) continue;
                if (!i.Target.isActiveAndEnabled && i.Repeat > 0f) continue;
                Call(i.Target, i.Method);
            }
        }
    }
}
