// Stand-in for Unity's Collider and BoxCollider (UnityEngine): boxes in the object's space that rays
// and trigger checks test against, through the transform's world matrix.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        internal override bool isEnabledFlag => m_Enabled;

        // The collider's box in its object's space; the world matrix maps it into the scene.
        internal virtual Bounds localBox => new Bounds(Vector3.zero, Vector3.zero);
        internal Matrix4x4 worldMatrix => transform.localToWorldMatrix;

        internal bool isLive => m_Enabled && !destroyed && (object)gameObject != null && !gameObject.isAsset && gameObject.activeInHierarchy;

        // World-space axis-aligned box around the collider.
        public Bounds bounds
        {
            get
            {
                Bounds lb = localBox;
                Matrix4x4 m = worldMatrix;
                Vector3 e = lb.extents;
                Vector3 ax = m.MultiplyVector(new Vector3(e.x, 0, 0)), ay = m.MultiplyVector(new Vector3(0, e.y, 0)), az = m.MultiplyVector(new Vector3(0, 0, e.z));
                Vector3 we = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(m.MultiplyPoint3x4(lb.center), we * 2f);
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            return isLive && Intersect(ray, maxDistance, out hitInfo);
        }

        // Ray against the box: the ray goes into the box's space, hits the slabs there, and comes back.
        internal bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Matrix4x4 m = worldMatrix, inv = m.inverse;
            if (inv.m33 == 0f) return false; // flattened to nothing: no box to hit
            Vector3 o = inv.MultiplyPoint3x4(ray.origin), d = inv.MultiplyVector(ray.direction);
            Bounds box = localBox;
            Vector3 min = box.min, max = box.max;
            double tmin = double.NegativeInfinity, tmax = double.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                double t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { double t = t1; t1 = t2; t2 = t; s = 1f; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            // As Unity, a ray that starts inside the box (or past it) does not hit it.
            if (tmin < 0) return false;
            // d is in the box's space but t is along the world ray (a unit vector), so t is the world distance.
            float dist = (float)tmin;
            if (dist > maxDistance) return false;
            Vector3 n = Vector3.zero;
            if (axis >= 0) n[axis] = sign;
            // Normal back to world space through the inverse transpose.
            Vector3 wn = new Vector3(inv.m00 * n.x + inv.m10 * n.y + inv.m20 * n.z, inv.m01 * n.x + inv.m11 * n.y + inv.m21 * n.z, inv.m02 * n.x + inv.m12 * n.y + inv.m22 * n.z);
            hit = new RaycastHit { m_Collider = this, m_Point = ray.GetPoint(dist), m_Normal = wn.normalized, m_Distance = dist };
            return true;
        }

        // The box's corners in world space, for the overlap test.
        internal void WorldBox(out Vector3 center, out Vector3 ax, out Vector3 ay, out Vector3 az)
        {
            Bounds lb = localBox;
            Matrix4x4 m = worldMatrix;
            Vector3 e = lb.extents;
            center = m.MultiplyPoint3x4(lb.center);
            ax = m.MultiplyVector(new Vector3(e.x, 0, 0));
            ay = m.MultiplyVector(new Vector3(0, e.y, 0));
            az = m.MultiplyVector(new Vector3(0, 0, e.z));
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Center;
        Vector3 m_Size = Vector3.one;
        bool m_Sized;   // centre or size set by hand: no fitting

        public Vector3 center { get => m_Center; set { m_Center = value; m_Sized = true; } }
        public Vector3 size { get => m_Size; set { m_Size = value; m_Sized = true; } }

        internal override Bounds localBox => new Bounds(m_Center, m_Size);

        // As Unity, a box added to an object that shows a mesh or sprite wraps it.
        void Awake()
        {
            if (m_Sized) return;
            m_Sized = true;
            Renderer r = GetComponent<Renderer>();
            if (r == null) return;
            Bounds b = r.localBounds;
            if (b.size == Vector3.zero) return;
            m_Center = b.center;
            m_Size = b.size;
        }
    }
}
