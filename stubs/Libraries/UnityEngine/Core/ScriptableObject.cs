// Stand-in for Unity's ScriptableObject (UnityEngine): data assets made by CreateInstance or poured from JSON by Resources.Load.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Copier.NewInstance(type);
            Engine.CallScriptableObject(so, "Awake");
            Engine.CallScriptableObject(so, "OnEnable");
            return so;
        }
        public static ScriptableObject CreateInstance(string className)
        {
            Type t = Engine.FindType(className);
            return t == null ? null : CreateInstance(t);
        }
    }
}
