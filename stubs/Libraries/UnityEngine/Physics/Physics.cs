// Stand-in for Unity's Physics (UnityEngine): ray casts against the live box colliders of the scene,
// and trigger enter/exit messages between overlapping colliders.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;
        public static bool queriesHitTriggers = true;

        static IEnumerable<Collider> LiveColliders(int layerMask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.isLive && (layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger))
                    yield return c;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders(layerMask, queryTriggerInteraction))
                if (c.Intersect(ray, maxDistance, out RaycastHit h)) hits.Add(h);
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction);

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask, queryTriggerInteraction))
                if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
            return any;
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray, out _, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(new Ray(origin, direction), out _, maxDistance, layerMask, queryTriggerInteraction);

        // ---- triggers ----
        // Pairs of colliders that overlapped at the last check, to send OnTriggerEnter once and OnTriggerExit when they part.
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        // Called by the player loop after FixedUpdate. Two live colliders overlap as boxes and at least
        // one is a trigger: both objects' MonoBehaviours get OnTriggerEnter(Collider other) when they
        // start to touch and OnTriggerExit(Collider other) when they part (disabled ones too, as Unity).
        // Unity also wants a Rigidbody on one side; the stand-in has no bodies and skips that rule.
        internal static void UpdateTriggers()
        {
            var live = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.isLive) live.Add(c);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (!a.isTrigger && !b.isTrigger) continue;
                    if (a.gameObject == b.gameObject || !Overlap(a, b)) continue;
                    var pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                    now.Add(pair);
                }
            var entered = new List<(Collider, Collider)>();
            var exited = new List<(Collider, Collider)>();
            foreach (var p in now) if (!touching.Contains(p)) entered.Add(p);
            foreach (var p in touching) if (!now.Contains(p)) exited.Add(p);
            touching.Clear();
            touching.UnionWith(now);
            // As Unity, no exit when one side was destroyed or turned off.
            foreach (var (a, b) in exited)
                if (a.isLive && b.isLive) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
            foreach (var (a, b) in entered) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
        }

        static void Send(Collider to, string message, Collider other)
        {
            if (to.destroyed || (object)to.gameObject == null || to.gameObject.destroyed) return;
            foreach (MonoBehaviour mb in to.gameObject.GetComponents<MonoBehaviour>())
            {
                for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new[] { typeof(Collider) }, null);
                    if (m == null) continue;
                    m.Invoke(mb, new object[] { other });
                    break;
                }
            }
        }

        // Separating-axis test of two (possibly sheared) boxes given by centre and half-edge vectors.
        static bool Overlap(Collider a, Collider b)
        {
            a.WorldBox(out Vector3 ca, out Vector3 a0, out Vector3 a1, out Vector3 a2);
            b.WorldBox(out Vector3 cb, out Vector3 b0, out Vector3 b1, out Vector3 b2);
            Vector3[] ea = { a0, a1, a2 }, eb = { b0, b1, b2 };
            var axes = new List<Vector3>
            {
                Vector3.Cross(a1, a2), Vector3.Cross(a2, a0), Vector3.Cross(a0, a1),
                Vector3.Cross(b1, b2), Vector3.Cross(b2, b0), Vector3.Cross(b0, b1)
            };
            foreach (Vector3 u in ea) foreach (Vector3 v in eb) axes.Add(Vector3.Cross(u, v));
            // A flat box (a zero edge) has no face normal there: test its edges' own directions too.
            axes.AddRange(ea); axes.AddRange(eb);
            Vector3 d = cb - ca;
            foreach (Vector3 axis in axes)
            {
                if (axis.sqrMagnitude < 1e-12f) continue;
                float ra = Math.Abs(Vector3.Dot(a0, axis)) + Math.Abs(Vector3.Dot(a1, axis)) + Math.Abs(Vector3.Dot(a2, axis));
                float rb = Math.Abs(Vector3.Dot(b0, axis)) + Math.Abs(Vector3.Dot(b1, axis)) + Math.Abs(Vector3.Dot(b2, axis));
                if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }
    }
}
