// Stand-in for Unity's object cloning (UnityEngine.Object.Instantiate): copies a GameObject tree or an asset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate as Unity does it: new components of the same types (constructors and field initializers run),
    /// then the serialized fields copied over. Game types: public or [SerializeField] fields, not static, readonly or
    /// [NonSerialized], of a type Unity serializes (primitive, string, enum, Object, [Serializable] class/struct,
    /// stand-in value types, T[] / List&lt;T&gt; of those); the other fields keep their initializer values.
    /// Stand-in types: every instance field except [NonSerialized] ones (lists, arrays, dictionaries and sets
    /// copied). References to Objects of the copied tree
    /// point at the copies (inside arrays, lists, [Serializable] objects and delegate targets too); other Objects are shared.
    /// </summary>
    internal static class Copier
    {
        static readonly Assembly standIn = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static object NewInstance(Type t)
        {
            if (t.IsAbstract) throw new ArgumentException("Cannot create an instance of abstract type " + t.FullName);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null) return RuntimeHelpers.GetUninitializedObject(t);
            try { return ctor.Invoke(null); }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if ((object)src == null && original is Component oc) src = oc.gameObject;
            if ((object)src == null)
            {
                var copy = (Object)NewInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject so) { Engine.CallScriptableObject(so, "Awake"); Engine.CallScriptableObject(so, "OnEnable"); }
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyTree(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);

            Transform rt = root.transform, st = src.transform;
            Vector3 wp = st.position, ws = st.lossyScale;
            Quaternion wr = st.rotation;
            if ((object)parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
                if (worldStays && !pos.HasValue)
                {
                    rt.rotation = wr;
                    rt.m_LocalScale = Transform.DivScale(ws, parent.lossyScale);
                    rt.position = wp;
                }
            }
            if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }

            foreach (var p in pairs)
            {
                try { p.Value.OnInstantiated(p.Key); }
                catch (Exception e) { Debug.LogException(e); }
            }
            Engine.ActivateNewTree(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parentCopy, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, true);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            foreach (var c in src.components.ToArray())
            {
                if (c.destroyed) continue;
                var d = (Component)NewInstance(c.GetType());
                Engine.AttachComponent(go, d);
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            if ((object)parentCopy != null)
            {
                go.transform.m_Parent = parentCopy;
                parentCopy.m_Children.Add(go.transform);
            }
            foreach (var child in src.transform.m_Children.ToArray())
                if (!child.gameObject.destroyed) CopyTree(child.gameObject, go.transform, map, pairs);
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsLiteral) continue;
                        if (t.Assembly == standIn || IsSystem(t)) { list.Add(f); continue; }
                        if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly) continue;
                        if (Serializable(f.FieldType, true)) list.Add(f);
                    }
                fs = list.ToArray();
                fieldCache[type] = fs;
                return fs;
            }
        }

        static bool IsSystem(Type t) { return t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System")); }

        static bool Serializable(Type t, bool collections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return collections && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return collections && Serializable(t.GetGenericArguments()[0], false);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || IsSystem(t)) return false;
            if (t.Assembly == standIn) return true;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            // A null stays null here even in a field of a [Serializable] class, whereas Unity's
            // serializer has no null for such classes and gives the clone a new default instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate d) return Remap(d, map);
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CopyValue(e, map, depth));
                return nl;
            }
            if (v is IDictionary dict && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                // only stand-in components get here (Unity serializes no dictionary): each copy gets its own
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map, depth)] = CopyValue(e.Value, map, depth);
                return nd;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(HashSet<>))
            {
                var ns = Activator.CreateInstance(t);
                var add = t.GetMethod("Add");
                foreach (var e in (IEnumerable)v) add.Invoke(ns, new[] { CopyValue(e, map, depth) });
                return ns;
            }
            if (IsSystem(t) || depth >= 10) return v;
            if (t.IsValueType && t.Assembly == standIn) return v;
            if (t.Assembly != standIn && !t.IsDefined(typeof(SerializableAttribute), false)) return v;
            object copy = t.IsValueType ? CloneBoxed(v) : NewInstance(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        static object CloneBoxed(object boxed)
        {
            // a fresh box holding the same value, so field writes don't touch the source
            var m = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return m.Invoke(boxed, null);
        }

        static Delegate Remap(Delegate d, Dictionary<object, object> map)
        {
            var list = d.GetInvocationList();
            if (list.Length > 1) return Delegate.Combine(list.Select(x => Remap(x, map)).ToArray());
            if (d.Target is Object o && map.TryGetValue(o, out var c) && !d.Method.IsStatic)
                return Delegate.CreateDelegate(d.GetType(), c, d.Method);
            return d;
        }
    }
}
