// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer and SpriteRenderer (UnityEngine):
// what an object is drawn with, and where (bounds); nothing is drawn.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials = new Material[0];
        [NonSerialized] bool m_OwnsMaterial;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        public bool receiveShadows = true;
        public int sortingOrder;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        internal override bool isEnabledFlag => m_Enabled;

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                else m_Materials = (Material[])m_Materials.Clone();
                m_Materials[0] = value;
                m_OwnsMaterial = false;
            }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set { m_Materials = (Material[])(value ?? new Material[0]).Clone(); m_OwnsMaterial = false; } }

        // As Unity: the first read makes this renderer its own copies of the shared materials.
        public Material material
        {
            get { OwnMaterials(); return sharedMaterial; }
            set => sharedMaterial = value;
        }
        public Material[] materials
        {
            get { OwnMaterials(); return sharedMaterials; }
            set => sharedMaterials = value;
        }

        void OwnMaterials()
        {
            if (m_OwnsMaterial) return;
            m_Materials = (Material[])m_Materials.Clone();
            for (int i = 0; i < m_Materials.Length; i++)
                if ((object)m_Materials[i] != null)
                    m_Materials[i] = new Material(m_Materials[i]) { name = m_Materials[i].name + " (Instance)" };
            m_OwnsMaterial = true;
        }

        // The drawn shape's box in the renderer's own space; a point at the pivot when there is none.
        internal virtual Bounds localBounds => new Bounds(Vector3.zero, Vector3.zero);

        // World-space box around the local bounds, through the transform's position, rotation and scale.
        public Bounds bounds
        {
            get
            {
                Bounds lb = localBounds;
                Transform t = transform;
                // The matrix is built from lossyScale, not from the full local-to-world matrix
                // that Unity uses. Under a rotated parent with non-uniform scale (skew), this box
                // can differ from Unity's.
                Matrix4x4 m = Matrix4x4.TRS(t.position, t.rotation, t.lossyScale);
                Vector3 c = m.MultiplyPoint3x4(lb.center), e = lb.extents;
                Vector3 ax = m.MultiplyVector(new Vector3(e.x, 0, 0)), ay = m.MultiplyVector(new Vector3(0, e.y, 0)), az = m.MultiplyVector(new Vector3(0, 0, e.z));
                Vector3 we = new Vector3(
                    Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(c, we * 2f);
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds localBounds
        {
            get
            {
                MeshFilter f = GetComponent<MeshFilter>();
                return f != null && f.sharedMesh != null ? f.sharedMesh.bounds : base.localBounds;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        internal override Bounds localBounds => sharedMesh != null ? sharedMesh.bounds : base.localBounds;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        internal override Bounds localBounds => sprite != null ? sprite.bounds : base.localBounds;
    }
}
