// Stand-in for Unity's Object (UnityEngine): names, ids, Instantiate, Destroy, and the "== null" of destroyed objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId = 1;

        /// <summary>
        /// Every object gets the next positive id counting from 1, whereas Unity gives objects
        /// created at run time negative instance IDs.
        /// </summary>
        [NonSerialized] internal int instanceId = nextInstanceId++;
        [NonSerialized] internal bool destroyed, dying;   // dying: OnDestroy is running
        [NonSerialized] string m_Name = "";

        public virtual string name
        {
            get { return m_Name; }
            set { m_Name = value ?? ""; }
        }

        public int GetInstanceID() { return instanceId; }

        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            var o = other as Object;
            return (object)o != null && Compare(this, o);
        }

        static bool Compare(Object a, Object b)
        {
            bool an = (object)a == null, bn = (object)b == null;
            if (an && bn) return true;
            if (bn) return a.destroyed;
            if (an) return b.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object a, Object b) { return Compare(a, b); }
        public static bool operator !=(Object a, Object b) { return !Compare(a, b); }
        public static implicit operator bool(Object exists) { return !Compare(exists, null); }

        // Instantiate: a GameObject tree (or a component's tree, returning the matching copy) or a plain asset.
        public static Object Instantiate(Object original) { return Copier.Instantiate(original, null, false, null, null); }
        public static Object Instantiate(Object original, Transform parent) { return Copier.Instantiate(original, parent, false, null, null); }
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Copier.Instantiate(original, parent, instantiateInWorldSpace, null, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Copier.Instantiate(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Copier.Instantiate(original, parent, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Copier.Instantiate(original, null, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Copier.Instantiate(original, parent, false, null, null); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Copier.Instantiate(original, parent, worldPositionStays, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Copier.Instantiate(original, null, true, position, rotation); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Copier.Instantiate(original, parent, true, position, rotation); }

        /// <summary>Destroyed at the end of the frame (or once t seconds of game time have passed).</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed || obj.dying) return;
            Engine.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            // allowDestroyingAssets is ignored, so assets are destroyed too, unlike Unity, which
            // refuses to destroy an asset without that flag.
            if ((object)obj == null || obj.destroyed) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component c) go = c.gameObject;
            // The root is marked even when the target is a child, unlike Unity, which only accepts
            // root objects and warns for others.
            if ((object)go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Engine.FindObjects(type)) return o;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in Engine.FindObjects(typeof(T))) list.Add((T)o);
            return list.ToArray();
        }
        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(Engine.FindObjects(type)).ToArray(); }
    }
}
