// Stand-in only (no Unity counterpart): the player loop with simulated time, the scene's object lists and the lifecycle calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Drives the stand-in engine. Step() plays one frame: time advances by frameTime (scaled by Time.timeScale),
    /// then FixedUpdate (as many fixed steps as fit), Start of new scripts, Update, coroutines, LateUpdate,
    /// WaitForEndOfFrame coroutines and the pending Destroy calls. Exceptions in game callbacks are logged and the loop goes on.
    /// </summary>
    public static class Engine
    {
        public static float frameTime = 1f / 30f;
        public static bool quitting { get; private set; }
        public static Assembly[] gameAssemblies = new Assembly[0];

        internal static int fixedSteps;
        internal static bool inFrame, inFixed;
        internal static int assetBuildDepth;   // a prefab builder runs: new objects are inert assets
        internal static int sceneBuildDepth;   // the scene builder runs: Awake/OnEnable wait until it returns
        static readonly List<Component> deferred = new List<Component>();

        static long creationCounter;
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<Component> lifecycleComponents = new List<Component>();
        static Component[] snapshot;
        static readonly List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static string pendingScene;

        // ------------------------------------------------------------------ control
        public static void Reset(string dataFolder, params Assembly[] assemblies)
        {
            DestroyAll(true);
            Coroutines.Clear();
            pendingDestroy.Clear();
            deferred.Clear();
            pendingScene = null;
            assetBuildDepth = sceneBuildDepth = 0;
            inFrame = inFixed = false;
            quitting = false;
            fixedSteps = 0;
            Time.ResetClock();
            Input.ResetState();
            gameAssemblies = assemblies ?? new Assembly[0];
            Resources.ClearCache();
            Application.SetDataFolder(dataFolder);
            PlayerPrefs.Load();
            UnityEngine.SceneManagement.SceneManager.ResetState();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / frameTime - 1e-4);
            for (int i = 0; i < n; i++) Step();
        }

        public static void Step()
        {
            inFrame = true;
            try
            {
                Time.BeginFrame(frameTime);
                Input.BeginFrame();
                // This loop runs every fixed step that fits, however long the frame was, whereas
                // Unity limits this catch-up with Time.maximumDeltaTime.
                while (Time.fixedTimeD + Time.fixedDeltaTime <= Time.timeD + 1e-6)
                {
                    Time.fixedTimeD += Time.fixedDeltaTime;
                    fixedSteps++;
                    inFixed = true;
                    try
                    {
                        RunStarts();
                        CallAll("FixedUpdate");
                        Physics.UpdateTriggers();
                        Coroutines.RunFixedPhase(fixedSteps);
                    }
                    finally { inFixed = false; }
                }
                RunStarts();
                CallAll("Update");
                Coroutines.RunUpdatePhase();
                RunStarts();
                CallAll("LateUpdate");
                Coroutines.RunEndOfFramePhase();
                ProcessDestroys();
            }
            finally { inFrame = false; }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
        }

        /// <summary>OnApplicationPause(paused) then OnApplicationFocus(!paused) to every active and enabled script.</summary>
        public static void SetApplicationPause(bool paused)
        {
            CallAll("OnApplicationPause", paused);
            CallAll("OnApplicationFocus", !paused);
        }

        public static void Quit()
        {
            if (quitting) return;
            CallAll("OnApplicationQuit");
            quitting = true;
        }

        // ------------------------------------------------------------------ scene loading
        internal static void LoadScene(string name)
        {
            if (inFrame) pendingScene = name;
            else LoadSceneNow(name);
        }

        static void LoadSceneNow(string name)
        {
            DestroyAll(false);
            UnityEngine.SceneManagement.SceneManager.SetActive(name);
            var builder = FindBuilderMethod(typeof(UnityEngine.SceneManagement.SceneBuilderAttribute));
            if (builder == null) Debug.LogError("No [SceneBuilder] class found to build scene '" + name + "'");
            else RunSceneBuilder(() => builder.Invoke(null, builder.GetParameters().Length == 1 ? new object[] { name } : null));
            UnityEngine.SceneManagement.SceneManager.RaiseLoaded();
        }

        /// <summary>Runs a scene-building action: Awake/OnEnable of what it creates run after it returns, in creation order.</summary>
        public static void RunSceneBuilder(Action build)
        {
            sceneBuildDepth++;
            try { build(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e); }
            finally { sceneBuildDepth--; }
            if (sceneBuildDepth > 0) return;
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (var c in list)
                if (!c.destroyed && !c.m_GameObject.isAsset && c.m_GameObject.activeInHierarchy) Activate(c);
        }

        static MethodInfo FindBuilderMethod(Type attr)
        {
            foreach (var t in GameTypes())
                if (t.IsDefined(attr, false))
                {
                    var m = t.GetMethod("Build", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                    if (m != null) return m;
                }
            return null;
        }

        internal static IEnumerable<Type> GameTypes()
        {
            var asms = gameAssemblies != null && gameAssemblies.Length > 0
                ? gameAssemblies
                : AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic && !IsSystemAssembly(a)).ToArray();
            foreach (var a in asms)
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                foreach (var t in types) yield return t;
            }
        }

        static bool IsSystemAssembly(Assembly a)
        {
            string n = a.GetName().Name;
            return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard" || n.StartsWith("xunit") || n.StartsWith("Newtonsoft");
        }

        internal static Type FindType(string name)
        {
            foreach (var t in GameTypes()) if (t.Name == name || t.FullName == name) return t;
            return typeof(Object).Assembly.GetTypes().FirstOrDefault(t => t.Name == name || t.FullName == name);
        }

        // ------------------------------------------------------------------ registry
        internal static void RegisterGameObject(GameObject go)
        {
            go.creationIndex = ++creationCounter;
            if (assetBuildDepth > 0) go.isAsset = true;
            else sceneObjects.Add(go);
        }

        internal static void AttachComponent(GameObject go, Component c)
        {
            c.m_GameObject = go;
            c.creationIndex = ++creationCounter;
            go.components.Add(c);
            if (!go.isAsset && Lifecycle.For(c.GetType()).any)
            {
                lifecycleComponents.Add(c);
                snapshot = null;
            }
        }

        /// <summary>A component just added by AddComponent: Awake/OnEnable at once on an active scene object.</summary>
        internal static void OnComponentAdded(Component c)
        {
            var go = c.m_GameObject;
            if (go.isAsset) return;
            if (sceneBuildDepth > 0) { deferred.Add(c); return; }
            if (go.activeInHierarchy) Activate(c);
        }

        internal static IEnumerable<GameObject> SceneGameObjects()
        {
            foreach (var go in sceneObjects.ToArray()) if (!go.destroyed) yield return go;
        }

        internal static IEnumerable<GameObject> RootGameObjects()
        {
            foreach (var go in SceneGameObjects()) if ((object)go.transform != null && (object)go.transform.m_Parent == null) yield return go;
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (var go in RootGameObjects()) { if ((object)go.transform == t) return i; i++; }
            return 0;
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            foreach (var go in SceneGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
            }
        }

        /// <summary>Components of a type in a tree, depth first, the root first.</summary>
        internal static IEnumerable<Component> ComponentsInTree(GameObject root, Type type, bool includeInactive)
        {
            if (!includeInactive && !root.activeInHierarchy) yield break;
            foreach (var c in root.components.ToArray()) if (type.IsInstanceOfType(c)) yield return c;
            foreach (var child in root.transform.m_Children.ToArray())
            {
                if (!includeInactive && !child.gameObject.m_ActiveSelf) continue;
                foreach (var c in ComponentsInTree(child.gameObject, type, includeInactive)) yield return c;
            }
        }

        internal static List<GameObject> Tree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t.gameObject); foreach (var c in t.m_Children.ToArray()) Walk(c); }
            Walk(root.transform);
            return list;
        }

        internal static RectTransform SwapToRectTransform(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform();
            rt.m_GameObject = go;
            rt.creationIndex = ++creationCounter;
            rt.m_LocalPosition = old.m_LocalPosition;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if ((object)old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            rt.m_Children = old.m_Children;
            foreach (var c in rt.m_Children) c.m_Parent = rt;
            old.m_Children = new List<Transform>();
            old.m_Parent = null;
            rt.m_AnchoredPosition = new Vector2(old.m_LocalPosition.x, old.m_LocalPosition.y);
            go.components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        // ------------------------------------------------------------------ lifecycle
        internal sealed class Lifecycle
        {
            static readonly Dictionary<Type, Lifecycle> cache = new Dictionary<Type, Lifecycle>();
            static readonly string[] names = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "FixedUpdate", "OnDisable", "OnDestroy", "OnApplicationPause", "OnApplicationFocus", "OnApplicationQuit" };
            readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
            internal bool any;
            internal int order;

            internal static Lifecycle For(Type type)
            {
                if (cache.TryGetValue(type, out var l)) return l;
                l = new Lifecycle();
                foreach (var n in names)
                {
                    // the most derived declaration wins, whatever its access (private ones in base classes too)
                    for (var t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                    {
                        var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                                 .FirstOrDefault(x => x.Name == n && !x.IsGenericMethodDefinition && x.GetParameters().Length == (n.StartsWith("OnApplicationP") || n.StartsWith("OnApplicationF") ? 1 : 0));
                        if (m != null) { l.methods[n] = m; break; }
                    }
                }
                l.any = l.methods.Count > 0;
                var attr = type.GetCustomAttribute<DefaultExecutionOrder>(true);
                l.order = attr == null ? 0 : attr.order;
                cache[type] = l;
                return l;
            }

            internal MethodInfo Get(string name) { methods.TryGetValue(name, out var m); return m; }
        }

        internal static object Call(object target, string method, params object[] args)
        {
            var m = Lifecycle.For(target.GetType()).Get(method);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static void CallScriptableObject(ScriptableObject so, string method)
        {
            if (assetBuildDepth > 0) return;
            Call(so, method);
        }

        /// <summary>Awake (once) then OnEnable (if enabled) of a component on an active scene object.</summary>
        internal static void Activate(Component c)
        {
            if (c.destroyed || c.m_GameObject.isAsset) return;
            if (sceneBuildDepth > 0 && !c.awoken) { if (!deferred.Contains(c)) deferred.Add(c); return; }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c.destroyed || !c.m_GameObject.activeInHierarchy) return;
            }
            if (c.isEnabledFlag && !c.enabledCalled)
            {
                c.enabledCalled = true;
                Call(c, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            if (c.enabledCalled)
            {
                c.enabledCalled = false;
                Call(c, "OnDisable");
            }
        }

        /// <summary>A tree just made by Instantiate: Awake/OnEnable of its active components, parents first.</summary>
        internal static void ActivateNewTree(GameObject root)
        {
            if (root.isAsset) return;
            if (sceneBuildDepth > 0)
            {
                foreach (var g in Tree(root)) deferred.AddRange(g.components);
                return;
            }
            if (!root.activeInHierarchy) return;
            void Walk(GameObject g)
            {
                if (!g.m_ActiveSelf || g.destroyed) return;
                foreach (var c in g.components.ToArray()) { if (!root.activeInHierarchy) return; Activate(c); }
                foreach (var ch in g.transform.m_Children.ToArray()) Walk(ch.gameObject);
            }
            Walk(root);
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            var go = b.m_GameObject;
            if ((object)go == null || go.isAsset || b.destroyed || !go.activeInHierarchy) return;
            if (b.m_Enabled) Activate(b);
            else Deactivate(b);
        }

        /// <summary>After SetActive or SetParent: wakes/enables or disables the components whose active state changed.</summary>
        internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive || go.isAsset) return;
            var walk = new List<GameObject>();
            void Collect(Transform t)
            {
                if (!t.gameObject.m_ActiveSelf) return;
                walk.Add(t.gameObject);
                foreach (var c in t.m_Children.ToArray()) Collect(c);
            }
            // the root itself counts even though its own flag is what just changed
            walk.Add(go);
            foreach (var c in go.transform.m_Children.ToArray()) Collect(c);
            foreach (var g in walk)
                foreach (var c in g.components.ToArray())
                {
                    if (now)
                    {
                        if (!go.activeInHierarchy) return;   // a callback turned it off again
                        Activate(c);
                    }
                    else
                    {
                        Deactivate(c);
                        if (c is MonoBehaviour mb) Coroutines.StopAllOf(mb);
                    }
                }
        }

        static Component[] Snapshot()
        {
            if (snapshot == null)
            {
                lifecycleComponents.RemoveAll(c => c.destroyed);
                // Scripts with the same execution order run here in creation order, an order Unity
                // does not promise.
                snapshot = lifecycleComponents.OrderBy(c => Lifecycle.For(c.GetType()).order).ThenBy(c => c.creationIndex).ToArray();
            }
            return snapshot;
        }

        static void RunStarts()
        {
            foreach (var c in Snapshot())
            {
                if (c.started || c.destroyed || !c.enabledCalled) continue;
                c.started = true;
                var r = Call(c, "Start");
                if (r is IEnumerator e && c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Coroutines.Start(mb, e, "Start");
            }
        }

        static void CallAll(string method, params object[] args)
        {
            foreach (var c in Snapshot())
            {
                if (c.destroyed || !c.enabledCalled) continue;
                if (!c.started && (method == "Update" || method == "LateUpdate" || method == "FixedUpdate")) continue;
                Call(c, method, args);
            }
        }

        // ------------------------------------------------------------------ destruction
        internal static void ScheduleDestroy(Object obj, float t)
        {
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeD + Math.Max(0f, t)));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroy.Where(p => p.Value <= Time.timeD + 1e-6).ToList();
                if (due.Count == 0) return;
                pendingDestroy.RemoveAll(p => p.Value <= Time.timeD + 1e-6);
                foreach (var p in due) if (!p.Key.destroyed) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed || obj.dying) return;
            obj.dying = true;
            if (obj is GameObject go) DestroyTree(go);
            else if (obj is Transform t)
            {
                t.dying = false;
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                Deactivate(c);
                if (c is MonoBehaviour mb) Coroutines.StopAllOf(mb);
                if (c.awoken) Call(c, "OnDestroy");
                c.destroyed = true;
                c.m_GameObject?.components.Remove(c);
                snapshot = null;
            }
            else
            {
                if (obj is ScriptableObject) { Call(obj, "OnDisable"); Call(obj, "OnDestroy"); }
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject root)
        {
            var tree = Tree(root);
            foreach (var g in tree) g.dying = true;
            foreach (var g in tree)
                foreach (var c in g.components.ToArray())
                {
                    Deactivate(c);
                    if (c is MonoBehaviour mb) Coroutines.StopAllOf(mb);
                }
            foreach (var g in tree)
                foreach (var c in g.components.ToArray())
                {
                    c.dying = true;
                    if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
                }
            var parent = root.transform.m_Parent;
            if ((object)parent != null) parent.m_Children.Remove(root.transform);
            root.transform.m_Parent = null;
            foreach (var g in tree)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            sceneObjects.RemoveAll(g => g.destroyed);
            snapshot = null;
        }

        static void DestroyAll(bool includeDontDestroy)
        {
            // twice: what an OnDestroy makes while the app closes (a manager's Instance) goes too
            for (int pass = includeDontDestroy ? 2 : 1; pass > 0; pass--)
                foreach (var go in RootGameObjects().ToArray())
                    if (includeDontDestroy || !go.dontDestroyOnLoad)
                    {
                        try { DestroyNow(go); } catch (Exception e) { Debug.LogException(e); }
                    }
            if (includeDontDestroy)
            {
                sceneObjects.Clear();
                lifecycleComponents.Clear();
            }
            snapshot = null;
        }
    }
}
