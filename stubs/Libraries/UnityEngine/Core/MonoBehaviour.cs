// Stand-in for Unity's MonoBehaviour (UnityEngine): game scripts, their coroutines and print.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine up to its first yield at once, then once per frame in the player loop.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (destroyed || (object)gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = null;
            for (var t = GetType(); t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == methodName && mi.GetParameters().Length == (value == null ? 0 : 1)) { m = mi; break; }
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            if (routine == null) return null;
            if (destroyed || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) { if (routine != null) Coroutines.Stop(this, c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(this, c => c == routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c.methodName == methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

        public static void print(object message) { Debug.Log(message); }
    }
}
