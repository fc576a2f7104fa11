// Stand-in for Unity's RectTransform (UnityEngine): a 2D rectangle placed by anchors, pivot, anchoredPosition and sizeDelta.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Layout model (as Unity's): the parent's rect (zero when the parent is no RectTransform) and the anchors give
    /// the size (parentSize * (anchorMax - anchorMin) + sizeDelta) and the anchor reference point; localPosition.xy =
    /// reference point + anchoredPosition. anchoredPosition is what is stored, so a parent that changes size moves
    /// and stretches its children as in Unity.
    /// </summary>
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Edge { Left = 0, Right = 1, Top = 2, Bottom = 3 }

        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchoredPosition = Vector2.zero;
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }
        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z); }
            set { m_AnchoredPosition = new Vector2(value.x, value.y); m_LocalPosition.z = value.z; }
        }

        Rect ParentRect()
        {
            var p = m_Parent as RectTransform;
            return (object)p == null ? new Rect(0, 0, 0, 0) : p.rect;
        }

        Vector2 AnchorReference(Rect pr)
        {
            return new Vector2(
                pr.x + pr.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
                pr.y + pr.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 r = AnchorReference(ParentRect());
            return new Vector3(r.x + m_AnchoredPosition.x, r.y + m_AnchoredPosition.y, m_LocalPosition.z);
        }
        internal override void SetLocalPosition(Vector3 v)
        {
            Vector2 r = AnchorReference(ParentRect());
            m_AnchoredPosition = new Vector2(v.x - r.x, v.y - r.y);
            m_LocalPosition = v;
        }

        /// <summary>The rectangle in local space, relative to the pivot.</summary>
        public Rect rect
        {
            get
            {
                Rect pr = ParentRect();
                float w = pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y); }
            set
            {
                Vector2 o = value - offsetMin;
                m_SizeDelta = m_SizeDelta - o;
                m_AnchoredPosition = m_AnchoredPosition + new Vector2(o.x * (1 - m_Pivot.x), o.y * (1 - m_Pivot.y));
            }
        }
        public Vector2 offsetMax
        {
            get { return new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1 - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1 - m_Pivot.y)); }
            set
            {
                Vector2 o = value - offsetMax;
                m_SizeDelta = m_SizeDelta + o;
                m_AnchoredPosition = m_AnchoredPosition + new Vector2(o.x * m_Pivot.x, o.y * m_Pivot.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect pr = ParentRect();
            if (axis == Axis.Horizontal) m_SizeDelta = new Vector2(size - pr.width * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y);
            else m_SizeDelta = new Vector2(m_SizeDelta.x, size - pr.height * (m_AnchorMax.y - m_AnchorMin.y));
        }

        /// <summary>
        /// Unity logs an error and returns when the array is null or has fewer than four elements.
        /// Here such an array throws instead.
        /// </summary>
        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
        }
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        /// <summary>
        /// Unity recomputes the rect here, but this stub's body is empty. This stub computes rect
        /// and localPosition afresh from the stored fields on every read, so there is nothing to
        /// refresh.
        /// </summary>
        public void ForceUpdateRectTransforms() { }
    }
}
