// Stand-in for Unity's UnityEvent, UnityEvent<T0> and the UnityAction delegates (UnityEngine.Events):
// runtime listeners only (no persistent ones), called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    /// <summary>
    /// The runtime listeners are not serialized, so a copy made by Instantiate starts without
    /// them, as in Unity. A listener added while Invoke runs is called from the next Invoke on.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] private List<Delegate> m_Calls;

        private List<Delegate> calls { get { return m_Calls ?? (m_Calls = new List<Delegate>()); } }

        protected void AddCall(Delegate call) { if (call != null) calls.Add(call); }

        /// <summary>Removes every registration of this call (same target and method).</summary>
        protected void RemoveCall(Delegate call) { if (call != null) calls.RemoveAll(c => c.Equals(call)); }

        public void RemoveAllListeners() { if (m_Calls != null) m_Calls.Clear(); }

        public int GetPersistentEventCount() { return 0; }

        protected Delegate[] Snapshot() { return m_Calls == null ? Array.Empty<Delegate>() : m_Calls.ToArray(); }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { foreach (Delegate d in Snapshot()) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (Delegate d in Snapshot()) ((UnityAction<T0, T1>)d)(arg0, arg1); }
    }
}
