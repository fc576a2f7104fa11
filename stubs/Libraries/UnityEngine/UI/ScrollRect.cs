// Stand-in for Unity's ScrollRect (UnityEngine.UI): the content's place in the viewport as normalized
// positions (1 = top / left end shown), velocity, StopMovement, and Clamped / Elastic content kept
// inside the view (at once: there is no drag here).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private MovementType m_MovementType = MovementType.Elastic;
        /// <summary>
        /// Elasticity, inertia, decelerationRate and scrollSensitivity are only stored here. Unity
        /// eases Elastic content back over elasticity seconds, lets the content coast while inertia
        /// is on with its velocity decaying by decelerationRate, and scales wheel scrolling by
        /// scrollSensitivity.
        /// </summary>
        [SerializeField] private float m_Elasticity = 0.1f;
        [SerializeField] private bool m_Inertia = true;
        [SerializeField] private float m_DecelerationRate = 0.135f;
        [SerializeField] private float m_ScrollSensitivity = 1.0f;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] private Vector2 m_Velocity;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
        public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
        public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
        public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
        public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged ?? (m_OnValueChanged = new ScrollRectEvent()); } set { m_OnValueChanged = value; } }
        /// <summary>
        /// Velocity changes here only when set, cleared by StopMovement or zeroed after a move.
        /// Unity also derives it each frame from drag movement.
        /// </summary>
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

        protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : transform as RectTransform; } }

        public virtual void StopMovement() { m_Velocity = Vector2.zero; }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get { return GetNormalizedPosition(0); } set { SetNormalizedPosition(value, 0); } }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }

        // The content's rect in the view's space (content is taken to sit in the view, unscaled),
        // grown to the view's size around the content's pivot when smaller, as Unity does.
        private bool GetBounds(out Rect view, out Rect content)
        {
            view = content = default(Rect);
            if (m_Content == null || viewRect == null) return false;
            view = viewRect.rect;
            Vector2 position = (Vector2)m_Content.localPosition;
            if (m_Content.parent != viewRect && m_Content.parent != null) position += (Vector2)m_Content.parent.localPosition;
            Rect r = m_Content.rect;
            Vector2 min = position + r.min, size = r.size;
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = view.size[axis] - size[axis];
                if (excess > 0) { min[axis] -= excess * m_Content.pivot[axis]; size[axis] = view.size[axis]; }
            }
            content = new Rect(min, size);
            return true;
        }

        private float GetNormalizedPosition(int axis)
        {
            if (!GetBounds(out Rect view, out Rect content)) return 0;
            if (content.size[axis] <= view.size[axis]) return view.min[axis] > content.min[axis] ? 1 : 0;
            return (view.min[axis] - content.min[axis]) / (content.size[axis] - view.size[axis]);
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (!GetBounds(out Rect view, out Rect content)) return;
            float hiddenLength = content.size[axis] - view.size[axis];
            float contentBoundsMinPosition = view.min[axis] - value * hiddenLength;
            float delta = contentBoundsMinPosition - content.min[axis];
            if (Mathf.Abs(delta) <= 0.01f) return;
            MoveContent(axis, delta);
            m_Velocity[axis] = 0;
        }

        private void MoveContent(int axis, float delta)
        {
            Vector2 p = m_Content.anchoredPosition;
            p[axis] += delta;
            m_Content.anchoredPosition = p;
            // Unity raises onValueChanged from LateUpdate, once per frame after the position
            // changed. This stub raises it at once on every move, including each clamping move
            // inside LateUpdate.
            onValueChanged.Invoke(normalizedPosition);
        }

        /// <summary>Keeps Clamped and Elastic content inside the view.</summary>
        protected virtual void LateUpdate()
        {
            if (m_MovementType == MovementType.Unrestricted || !GetBounds(out Rect view, out Rect content)) return;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !m_Horizontal : !m_Vertical) continue;
                float maxOffset = view.max[axis] - content.max[axis];
                float minOffset = view.min[axis] - content.min[axis];
                float offset = maxOffset > 0.001f ? maxOffset : minOffset < -0.001f ? minOffset : 0f;
                if (offset != 0f) { MoveContent(axis, offset); m_Velocity[axis] = 0; }
            }
        }
    }
}
