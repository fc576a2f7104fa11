// Stand-in for Unity's Transform (UnityEngine): position, rotation, scale and the parent tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal List<Transform> m_Children = new List<Transform>();

        // RectTransform derives x/y from its anchors.
        internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }
        internal virtual void SetLocalPosition(Vector3 v) { m_LocalPosition = v; }

        public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPosition(value); } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

        public Vector3 position
        {
            get { return (object)m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = (object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(localPosition, m_LocalRotation, m_LocalScale);
                return (object)m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

        // Points and directions, applied parent by parent (exact with non-uniform scales too).
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return (object)m_Parent == null ? v : m_Parent.TransformPoint(v);
        }
        public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (object)m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
            return DivScale(Quaternion.Inverse(m_LocalRotation) * (v - localPosition), m_LocalScale);
        }
        public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        public Vector3 TransformDirection(float x, float y, float z) { return TransformDirection(new Vector3(x, y, z)); }
        public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
        public Vector3 TransformVector(Vector3 v)
        {
            Vector3 r = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
            return (object)m_Parent == null ? r : m_Parent.TransformVector(r);
        }
        public Vector3 InverseTransformVector(Vector3 v)
        {
            Vector3 r = (object)m_Parent == null ? v : m_Parent.InverseTransformVector(v);
            return DivScale(Quaternion.Inverse(m_LocalRotation) * r, m_LocalScale);
        }

        internal static Vector3 DivScale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + (relativeTo == Space.Self ? TransformDirection(translation) : translation);
        }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }
        public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
        public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Vector3 worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
            rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
        public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }

        // ---- the tree ----
        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while ((object)t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == (object)m_Parent) return;
            for (Transform t = p; (object)t != null; t = t.m_Parent)
                if ((object)t == this) { Debug.LogError("Cannot make a Transform a child of itself"); return; }

            bool wasActive = gameObject.activeInHierarchy;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if ((object)p != null) p.m_Children.Add(this);
            if (worldPositionStays)
            {
                rotation = wr;
                Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
                m_LocalScale = DivScale(ws, ps);
                position = wp;
            }
            Engine.OnHierarchyActiveChanged(gameObject, wasActive);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        /// <summary>A direct child by name, or a path "a/b" below this transform (inactive ones too).</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (var c in t.m_Children) if (c.gameObject.name == part) { found = c; break; }
                if ((object)found == null) return null;
                t = found;
            }
            return t;
        }
        public Transform FindChild(string n) { return Find(n); }

        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; (object)t != null; t = t.m_Parent) if ((object)t == (object)p) return true;
            return false;
        }

        public int GetSiblingIndex() { return (object)m_Parent == null ? Engine.RootIndex(this) : m_Parent.m_Children.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            // Unity reorders root objects in the scene. Here, a transform without a parent is left
            // where it is.
            if ((object)m_Parent == null) return;
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void DetachChildren()
        {
            foreach (var c in m_Children.ToArray()) c.SetParent(null, true);
        }

        /// <summary>
        /// This enumerates a copy of the children taken at the call. Reparenting or destroying
        /// children inside a foreach therefore still visits each one once. Unity's enumerator reads
        /// the live child list by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
