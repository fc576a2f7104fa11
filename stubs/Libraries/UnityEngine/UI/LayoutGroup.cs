// Stand-in for Unity's layout groups and fitters (UnityEngine.UI): LayoutGroup,
// HorizontalOrVerticalLayoutGroup, Horizontal/VerticalLayoutGroup and ContentSizeFitter, placing and
// sizing the children as Unity does. The layout roots rebuild once a frame, in LateUpdate (Unity
// rebuilds dirty layouts before rendering).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        [NonSerialized] private Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;
        [NonSerialized] private List<RectTransform> m_RectChildren;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; SetDirty(); } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; SetDirty(); } }

        protected RectTransform rectTransform { get { return transform as RectTransform; } }
        protected List<RectTransform> rectChildren { get { return m_RectChildren ?? (m_RectChildren = new List<RectTransform>()); } }

        /// <summary>Collects the active child rects that don't ignore layout.</summary>
        public virtual void CalculateLayoutInputHorizontal()
        {
            rectChildren.Clear();
            for (int i = 0; i < rectTransform.childCount; i++)
            {
                RectTransform rect = rectTransform.GetChild(i) as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                bool ignore = false;
                foreach (Component c in rect.GetComponents<Component>())
                    if (c is ILayoutIgnorer ig && ig.ignoreLayout && (!(c is Behaviour b) || b.isActiveAndEnabled)) { ignore = true; break; }
                if (!ignore) rectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        public virtual float minWidth { get { return m_TotalMinSize.x; } }
        public virtual float preferredWidth { get { return m_TotalPreferredSize.x; } }
        public virtual float flexibleWidth { get { return m_TotalFlexibleSize.x; } }
        public virtual float minHeight { get { return m_TotalMinSize.y; } }
        public virtual float preferredHeight { get { return m_TotalPreferredSize.y; } }
        public virtual float flexibleHeight { get { return m_TotalFlexibleSize.y; } }
        public virtual int layoutPriority { get { return 0; } }

        protected float GetTotalMinSize(int axis) { return m_TotalMinSize[axis]; }
        protected float GetTotalPreferredSize(int axis) { return m_TotalPreferredSize[axis]; }
        protected float GetTotalFlexibleSize(int axis) { return m_TotalFlexibleSize[axis]; }

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        protected float GetAlignmentOnAxis(int axis)
        {
            return axis == 0 ? ((int)childAlignment % 3) * 0.5f : ((int)childAlignment / 3) * 0.5f;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float surplusSpace = rectTransform.rect.size[axis] - requiredSpace;
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * GetAlignmentOnAxis(axis);
        }

        /// <summary>Anchors the child to the top left and places it pos from there (y downwards).</summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos) { SetChildAlongAxis(rect, axis, pos, rect.sizeDelta[axis]); }

        /// <summary>
        /// Unity also registers the anchors, the position and the driven size with a
        /// DrivenRectTransformTracker; this stub only writes the values and skips each write whose
        /// value is already in place.
        /// </summary>
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            if (rect.anchorMin != Vector2.up) rect.anchorMin = Vector2.up;
            if (rect.anchorMax != Vector2.up) rect.anchorMax = Vector2.up;
            Vector2 sizeDelta = rect.sizeDelta;
            if (sizeDelta[axis] != size) { sizeDelta[axis] = size; rect.sizeDelta = sizeDelta; }
            Vector2 anchoredPosition = rect.anchoredPosition;
            float p = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            if (anchoredPosition[axis] != p) { anchoredPosition[axis] = p; rect.anchoredPosition = anchoredPosition; }
        }

        protected void SetDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }

        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { if (rectTransform != null) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); base.OnDisable(); }
        protected virtual void OnTransformChildrenChanged() { SetDirty(); }

        [NonSerialized] private long m_LayoutSignature;
        /// <summary>
        /// Unity's LayoutGroup has no LateUpdate; m_LayoutSignature holds the hash of the tree that
        /// LayoutRoots saw at this root's last rebuild.
        /// </summary>
        protected void LateUpdate() { LayoutRoots.Update(this, ref m_LayoutSignature); }
    }

    /// <summary>The end-of-frame pass: queued rebuilds, then each layout root (a controller whose
    /// parent has no layout group), once per object, when its tree changed since its last rebuild
    /// (children added, removed, shown, hidden or resized; the components' own changes queue a rebuild).</summary>
    internal static class LayoutRoots
    {
        internal static void Update(Behaviour controller, ref long signature)
        {
            CanvasUpdateRegistry.PerformUpdate();
            RectTransform rect = controller.transform as RectTransform;
            // A controller under an enabled layout group is not a root and returns here, since the
            // rebuild of the root above it covers its subtree.
            if (rect == null || LayoutRebuilder.HasEnabled<ILayoutGroup>(rect.parent as RectTransform)) return;
            // One rebuild per object: the first enabled controller on it does it.
            foreach (Component c in rect.GetComponents<Component>())
                if (c is ILayoutController && c is Behaviour b && b.isActiveAndEnabled)
                {
                    if (c != controller) return;
                    break;
                }
            // Unlike Unity, which rebuilds only layouts marked dirty, a root here also rebuilds
            // whenever this hash differs from the stored one. The hash covers its own rect size
            // and, through Walk, the child counts, instance IDs, activeSelf flags, sizeDelta and
            // anchors of its subtree.
            if (Signature(rect) == signature) return;
            LayoutRebuilder.ForceRebuildLayoutImmediate(rect);
            // The hash is taken again after the rebuild, because the rebuild itself rewrites child
            // sizes and anchors; keeping the earlier value would start another rebuild on the next
            // frame.
            signature = Signature(rect);
        }

        private static long Signature(RectTransform rect)
        {
            long h = 17;
            Rect r = rect.rect;
            Mix(ref h, r.width); Mix(ref h, r.height);
            Walk(rect, ref h);
            return h;
        }

        private static void Walk(Transform t, ref long h)
        {
            int n = t.childCount;
            unchecked { h = h * 31 + n; }
            for (int i = 0; i < n; i++)
            {
                Transform child = t.GetChild(i);
                bool active = child.gameObject.activeSelf;
                // An inactive child still counts by ID and active flag, so showing or hiding it
                // changes the hash, but its own subtree is not walked.
                unchecked { h = h * 31 + child.GetInstanceID(); h = h * 31 + (active ? 1 : 2); }
                if (child is RectTransform rt)
                {
                    Mix(ref h, rt.sizeDelta.x); Mix(ref h, rt.sizeDelta.y);
                    Mix(ref h, rt.anchorMin.x); Mix(ref h, rt.anchorMin.y); Mix(ref h, rt.anchorMax.x); Mix(ref h, rt.anchorMax.y);
                }
                if (active) Walk(child, ref h);
            }
        }

        /// <summary>
        /// Floats enter by their bit pattern, so any change to a size or anchor, however small,
        /// changes the hash.
        /// </summary>
        private static void Mix(ref long h, float v) { unchecked { h = h * 31 + BitConverter.SingleToInt32Bits(v); } }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// This stub has no childScaleWidth or childScaleHeight, so child scale never enters the
        /// sizes, as in Unity with both options off.
        /// </summary>
        [SerializeField] protected float m_Spacing = 0;
        [SerializeField] protected bool m_ChildForceExpandWidth = true;
        [SerializeField] protected bool m_ChildForceExpandHeight = true;
        [SerializeField] protected bool m_ChildControlWidth = true;
        [SerializeField] protected bool m_ChildControlHeight = true;
        [SerializeField] protected bool m_ReverseArrangement = false;

        public float spacing { get { return m_Spacing; } set { m_Spacing = value; SetDirty(); } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; SetDirty(); } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; SetDirty(); } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; SetDirty(); } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; SetDirty(); } }
        public bool reverseArrangement { get { return m_ReverseArrangement; } set { m_ReverseArrangement = value; SetDirty(); } }

        protected void CalcAlongAxis(int axis, bool isVertical)
        {
            float combinedPadding = axis == 0 ? padding.horizontal : padding.vertical;
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool childForceExpandSize = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float totalMin = combinedPadding, totalPreferred = combinedPadding, totalFlexible = 0;
            bool alongOtherAxis = isVertical ^ (axis == 1);
            foreach (RectTransform child in rectChildren)
            {
                GetChildSizes(child, axis, controlSize, childForceExpandSize, out float min, out float preferred, out float flexible);
                if (alongOtherAxis)
                {
                    totalMin = Mathf.Max(min + combinedPadding, totalMin);
                    totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min + spacing;
                    totalPreferred += preferred + spacing;
                    totalFlexible += flexible;
                }
            }
            if (!alongOtherAxis && rectChildren.Count > 0) { totalMin -= spacing; totalPreferred -= spacing; }
            totalPreferred = Mathf.Max(totalMin, totalPreferred);
            SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
        }

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            float size = rectTransform.rect.size[axis];
            bool controlSize = axis == 0 ? m_ChildControlWidth : m_ChildControlHeight;
            bool childForceExpandSize = axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight;
            float alignmentOnAxis = GetAlignmentOnAxis(axis);
            bool alongOtherAxis = isVertical ^ (axis == 1);
            int count = rectChildren.Count;
            if (alongOtherAxis)
            {
                float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
                foreach (RectTransform child in rectChildren)
                {
                    GetChildSizes(child, axis, controlSize, childForceExpandSize, out float min, out float preferred, out float flexible);
                    float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
                    float startOffset = GetStartOffset(axis, requiredSpace);
                    if (controlSize) SetChildAlongAxis(child, axis, startOffset, requiredSpace);
                    else SetChildAlongAxis(child, axis, startOffset + (requiredSpace - child.sizeDelta[axis]) * alignmentOnAxis);
                }
                return;
            }
            float pos = axis == 0 ? padding.left : padding.top;
            float itemFlexibleMultiplier = 0;
            float surplusSpace = size - GetTotalPreferredSize(axis);
            if (surplusSpace > 0)
            {
                if (GetTotalFlexibleSize(axis) == 0)
                    pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));
                else if (GetTotalFlexibleSize(axis) > 0)
                    itemFlexibleMultiplier = surplusSpace / GetTotalFlexibleSize(axis);
            }
            float minMaxLerp = 0;
            if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
                minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));
            for (int i = 0; i < count; i++)
            {
                RectTransform child = rectChildren[m_ReverseArrangement ? count - 1 - i : i];
                GetChildSizes(child, axis, controlSize, childForceExpandSize, out float min, out float preferred, out float flexible);
                float childSize = Mathf.Lerp(min, preferred, minMaxLerp) + flexible * itemFlexibleMultiplier;
                if (controlSize) SetChildAlongAxis(child, axis, pos, childSize);
                else SetChildAlongAxis(child, axis, pos + (childSize - child.sizeDelta[axis]) * alignmentOnAxis);
                pos += childSize + spacing;
            }
        }

        private static void GetChildSizes(RectTransform child, int axis, bool controlSize, bool childForceExpand, out float min, out float preferred, out float flexible)
        {
            if (!controlSize)
            {
                min = child.sizeDelta[axis];
                preferred = min;
                flexible = 0;
            }
            else
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = LayoutUtility.GetPreferredSize(child, axis);
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            if (childForceExpand) flexible = Mathf.Max(flexible, 1);
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, true); }
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, true); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0, false); }
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1, false); }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    /// <summary>Resizes its own rect to the min or preferred size of its layout elements.</summary>
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        [SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; SetDirty(); } }
        public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; SetDirty(); } }

        private RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual void SetLayoutHorizontal() { HandleSelfFittingAlongAxis(0); }
        public virtual void SetLayoutVertical() { HandleSelfFittingAlongAxis(1); }

        /// <summary>
        /// Unity also registers the driven sizeDelta axis with a DrivenRectTransformTracker and
        /// clears it on each horizontal pass; here the size is only written.
        /// </summary>
        private void HandleSelfFittingAlongAxis(int axis)
        {
            FitMode fitting = axis == 0 ? horizontalFit : verticalFit;
            if (fitting == FitMode.Unconstrained) return;
            float size = fitting == FitMode.MinSize ? LayoutUtility.GetMinSize(rectTransform, axis) : LayoutUtility.GetPreferredSize(rectTransform, axis);
            LayoutRebuilder.SetSize(rectTransform, axis, size);
        }

        /// <summary>
        /// Unity's fitter also sets itself dirty from OnRectTransformDimensionsChange; here a
        /// change in its own rect size is caught instead by the signature check in LateUpdate, when
        /// this fitter is a layout root.
        /// </summary>
        protected void SetDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
        protected override void OnEnable() { base.OnEnable(); SetDirty(); }
        protected override void OnDisable() { if (rectTransform != null) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); base.OnDisable(); }

        [NonSerialized] private long m_LayoutSignature;
        protected void LateUpdate() { LayoutRoots.Update(this, ref m_LayoutSignature); }
    }
}
