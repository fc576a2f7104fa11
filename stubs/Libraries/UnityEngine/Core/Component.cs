// Stand-in for Unity's Component and Behaviour (UnityEngine): a part of a GameObject; Behaviour adds "enabled".
using System;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in components keep all their state in instance fields: Instantiate copies every field of a stand-in
    /// component (Object references inside the copied tree pointing at the copies) except [NonSerialized] ones,
    /// then calls OnInstantiated on the copy.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        // lifecycle state
        [NonSerialized] internal bool awoken, enabledCalled, started;
        [NonSerialized] internal long creationIndex;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.transform; } }

        public override string name
        {
            get { return (object)m_GameObject == null ? base.name : m_GameObject.name; }
            set { if ((object)m_GameObject == null) base.name = value; else m_GameObject.name = value; }
        }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

        /// <summary>Called on a copy made by Instantiate once all fields are copied and remapped, before Awake.</summary>
        protected internal virtual void OnInstantiated(Component original) { }

        internal virtual bool isEnabledFlag { get { return true; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return m_GameObject.GetComponents(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(false); }
        public T GetComponentInParent<T>(bool includeInactive) { return m_GameObject.GetComponentInParent<T>(includeInactive); }
        public Component GetComponentInParent(Type type, bool includeInactive = false) { return m_GameObject.GetComponentInParent(type, includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        // serialized like Unity's m_Enabled: copied by Instantiate (see Copier)
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.OnEnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy && !destroyed; } }

        internal override bool isEnabledFlag { get { return m_Enabled; } }
    }
}
