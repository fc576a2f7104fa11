// Stand-in for Unity's GameObject (UnityEngine): the components, the active flags, tag/layer and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // components[0] is always the Transform (or RectTransform).
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] internal bool isAsset;            // made by a prefab builder: inert, outside the scene
        [NonSerialized] internal bool dontDestroyOnLoad;
        [NonSerialized] internal long creationIndex;
        /// <summary>
        /// Any string is accepted here, unlike Unity, whose tag setter throws for a tag that is not
        /// defined in the tag manager.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is accepted here, unlike Unity, which reports an error for a layer outside 0 to
        /// 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = false;
            if (components != null)
                foreach (var t in components) if (t == typeof(RectTransform)) rect = true;
            Engine.RegisterGameObject(this);
            Engine.AttachComponent(this, rect ? new RectTransform() : new Transform());
            if (components != null)
                foreach (var t in components)
                    if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        // Bare object for Instantiate: components are attached by the copier.
        internal GameObject(string name, bool bare) { this.name = name; Engine.RegisterGameObject(this); }

        public Transform transform { get { return components.Count > 0 ? (Transform)components[0] : null; } }
        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; (object)t != null; t = t.m_Parent)
                    if (!t.gameObject.m_ActiveSelf) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            Engine.OnHierarchyActiveChanged(this, was);
        }

        /// <summary>
        /// This is a plain string comparison, so an undefined tag just gives false here, while
        /// Unity reports that the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(transform is RectTransform)) return Engine.SwapToRectTransform(this);
                return transform;
            }
            var c = (Component)Copier.NewInstance(componentType);
            Engine.AttachComponent(this, c);
            Engine.OnComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in components) if (c is T t) list.Add(t);
            return list.ToArray();
        }
        public Component[] GetComponents(Type type)
        {
            var list = new List<Component>();
            foreach (var c in components) if (type.IsInstanceOfType(c)) list.Add(c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var c in Engine.ComponentsInTree(this, type, includeInactive)) return c;
            return null;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var c in Engine.ComponentsInTree(this, typeof(T), includeInactive)) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInParent<T>() { return GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return (T)(object)GetComponentInParent(typeof(T), includeInactive); }
        public Component GetComponentInParent(Type type) { return GetComponentInParent(type, false); }
        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = transform; (object)t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent(type);
                if ((object)c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; (object)t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (var c in t.gameObject.components) if (c is T x) list.Add(x);
            }
            return list.ToArray();
        }

        /// <summary>An active scene object by name, or by path "a/b/c" ("/a/b" from a root).</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (var go in Engine.SceneGameObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--)
                {
                    t = t.m_Parent;
                    ok = (object)t != null && t.gameObject.name == parts[i];
                }
                if (ok && rooted && (object)t.m_Parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        /// <summary>
        /// An undefined tag simply finds nothing and gives null here, while Unity throws a
        /// UnityException for it, as it also does in FindGameObjectsWithTag.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.SceneGameObjects()) if (go.tag == tag && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in Engine.SceneGameObjects()) if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }

        /// <summary>
        /// This is always the active scene, unlike Unity, which gives the scene the object belongs
        /// to, such as the DontDestroyOnLoad scene.
        /// </summary>
        public UnityEngine.SceneManagement.Scene scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene(); } }
    }
}
