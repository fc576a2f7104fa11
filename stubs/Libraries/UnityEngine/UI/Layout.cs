// Stand-in for Unity's auto-layout (UnityEngine.UI): the layout interfaces, LayoutUtility,
// LayoutRebuilder and LayoutElement. Sizes are computed bottom-up and set top-down as in Unity.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
    public interface ILayoutGroup : ILayoutController { }
    public interface ILayoutSelfController : ILayoutController { }
    public interface ILayoutIgnorer { bool ignoreLayout { get; } }

    public static class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0); }
        public static float GetPreferredWidth(RectTransform rect) { return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0), GetLayoutProperty(rect, e => e.preferredWidth, 0)); }
        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0); }
        public static float GetPreferredHeight(RectTransform rect) { return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0), GetLayoutProperty(rect, e => e.preferredHeight, 0)); }
        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0); }

        /// <summary>The value of the enabled layout element with the highest priority (the largest
        /// one among equals); negative values mean "not set".</summary>
        public static float GetLayoutProperty(RectTransform rect, System.Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null) return 0;
            float min = defaultValue;
            int maxPriority = int.MinValue;
            foreach (Component c in rect.GetComponents<Component>())
            {
                ILayoutElement e = c as ILayoutElement;
                if (e == null || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                float prop = property(e);
                if (prop < 0) continue;
                if (e.layoutPriority > maxPriority) { min = prop; maxPriority = e.layoutPriority; }
                else if (e.layoutPriority == maxPriority && prop > min) min = prop;
            }
            return min;
        }
    }

    /// <summary>Rebuilds the layout under a root RectTransform; see MarkLayoutForRebuild.</summary>
    public class LayoutRebuilder : ICanvasElement
    {
        private RectTransform m_ToRebuild;

        public Transform transform { get { return m_ToRebuild; } }
        public bool IsDestroyed() { return m_ToRebuild == null; }
        /// <summary>
        /// Unity returns the rebuilder to a pool here; this stub keeps no pool, so
        /// MarkLayoutForRebuild builds a new one on every call.
        /// </summary>
        public void LayoutComplete() { }
        public void GraphicUpdateComplete() { }
        public override bool Equals(object obj) { return obj is LayoutRebuilder r && r.m_ToRebuild == m_ToRebuild; }
        public override int GetHashCode() { return m_ToRebuild == null ? 0 : m_ToRebuild.GetHashCode(); }

        public void Rebuild(CanvasUpdate executing)
        {
            if (executing == CanvasUpdate.Layout) RebuildNow(m_ToRebuild);
        }

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { RebuildNow(layoutRoot); }

        /// <summary>Queues the topmost rect of the chain of layout groups above rect (or rect
        /// itself if it has a layout controller) for the next canvas update.</summary>
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null || rect.gameObject == null) return;
            RectTransform layoutRoot = rect;
            for (RectTransform parent = rect.parent as RectTransform; parent != null && HasEnabled<ILayoutGroup>(parent); parent = parent.parent as RectTransform)
                layoutRoot = parent;
            if (layoutRoot == rect && !HasEnabled<ILayoutController>(layoutRoot)) return;
            CanvasUpdateRegistry.TryRegisterCanvasElementForLayoutRebuild(new LayoutRebuilder { m_ToRebuild = layoutRoot });
        }

        internal static bool HasEnabled<T>(RectTransform rect) where T : class
        {
            if (rect == null || !rect.gameObject.activeInHierarchy) return false;
            foreach (Component c in rect.GetComponents<Component>())
                if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)) return true;
            return false;
        }

        private static List<Component> Enabled<T>(RectTransform rect) where T : class
        {
            var list = new List<Component>();
            foreach (Component c in rect.GetComponents<Component>())
                if (c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)) list.Add(c);
            return list;
        }

        private static void RebuildNow(RectTransform root)
        {
            if (root == null || !root.gameObject.activeInHierarchy) return;
            CalculateLayout(root, e => e.CalculateLayoutInputHorizontal());
            ControlLayout(root, c => c.SetLayoutHorizontal());
            CalculateLayout(root, e => e.CalculateLayoutInputVertical());
            ControlLayout(root, c => c.SetLayoutVertical());
        }

        // Children before parents, since a parent's sizes come from its children's.
        private static void CalculateLayout(RectTransform rect, System.Action<ILayoutElement> action)
        {
            if (rect == null) return;
            var components = Enabled<ILayoutElement>(rect);
            // Unity descends into the children whenever the rect has any layout group component,
            // even a disabled one; this stub descends only past an enabled layout element or an
            // enabled group.
            if (components.Count == 0 && !HasEnabled<ILayoutGroup>(rect)) return;
            for (int i = 0; i < rect.childCount; i++) CalculateLayout(rect.GetChild(i) as RectTransform, action);
            foreach (Component c in components) action((ILayoutElement)c);
        }

        // Parents before children: self-fitters first, then the groups that place the children.
        private static void ControlLayout(RectTransform rect, System.Action<ILayoutController> action)
        {
            if (rect == null) return;
            var components = Enabled<ILayoutController>(rect);
            if (components.Count == 0) return;
            foreach (Component c in components) if (c is ILayoutSelfController) action((ILayoutController)c);
            foreach (Component c in components) if (!(c is ILayoutSelfController)) action((ILayoutController)c);
            for (int i = 0; i < rect.childCount; i++) ControlLayout(rect.GetChild(i) as RectTransform, action);
        }

        /// <summary>Sets the size along one axis, keeping the anchors (Unity's SetSizeWithCurrentAnchors).</summary>
        internal static void SetSize(RectTransform rect, int axis, float size)
        {
            RectTransform parent = rect.parent as RectTransform;
            float parentSize = parent != null ? parent.rect.size[axis] : 0f;
            Vector2 sizeDelta = rect.sizeDelta;
            float value = size - parentSize * (rect.anchorMax[axis] - rect.anchorMin[axis]);
            if (sizeDelta[axis] == value) return;
            sizeDelta[axis] = value;
            rect.sizeDelta = sizeDelta;
        }
    }

    /// <summary>Overrides the layout sizes of its object (negative = not set) or takes it out of the layout.</summary>
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;
        [SerializeField] private int m_LayoutPriority = 1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; SetDirty(); } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; SetDirty(); } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; SetDirty(); } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; SetDirty(); } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; SetDirty(); } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; SetDirty(); } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; SetDirty(); } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; SetDirty(); } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }

        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { SetDirty(); base.OnDisable(); }

        /// <summary>
        /// Unity's LayoutElement also sets itself dirty before and after its transform's parent
        /// changes; this stub marks a rebuild only on enable, on disable and when a property is
        /// set.
        /// </summary>
        protected void SetDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform); }
    }
}
