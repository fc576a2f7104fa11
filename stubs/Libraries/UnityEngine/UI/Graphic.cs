// Stand-in for Unity's Graphic and MaskableGraphic (UnityEngine.UI): color, material, raycast target,
// the canvas it sits on, cross-fades (kept as the render tint, at once or over time) and the dirty
// calls that queue a layout rebuild. Nothing is drawn.
using System;
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        private static Material s_DefaultUI;
        public static Material defaultGraphicMaterial { get { return s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default"))); } }

        [SerializeField] protected Material m_Material;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;

        // The tint that CrossFadeColor / CrossFadeAlpha drive (Unity's CanvasRenderer color); null is white.
        [NonSerialized] private Color? m_RendererColor;
        [NonSerialized] private Coroutine m_Tween;
        [NonSerialized] private bool m_VertsDirty, m_MaterialDirty;

        public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { if (m_Material != value) { m_Material = value; SetMaterialDirty(); } }
        }
        public virtual Material materialForRendering { get { return material; } }
        /// <summary>
        /// Unity's Graphic returns a built-in white texture here, not null.
        /// </summary>
        public virtual Texture mainTexture { get { return null; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>The nearest enabled Canvas on this object or above.</summary>
        public Canvas canvas
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null && c.isActiveAndEnabled) return c;
                }
                return null;
            }
        }

        // The cross-fade tint (white unless CrossFadeColor/CrossFadeAlpha changed it); Unity keeps it in the CanvasRenderer.
        internal Color crossFadeColor { get { return m_RendererColor ?? Color.white; } }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); }
        /// <summary>
        /// Unity also queues an active graphic with CanvasUpdateRegistry for a graphic rebuild and
        /// fires its dirty callbacks. This stub only sets the flag, so Rebuild(PreRender) clears it
        /// only if something else has queued this graphic.
        /// </summary>
        public virtual void SetVerticesDirty() { m_VertsDirty = true; }
        public virtual void SetMaterialDirty() { m_MaterialDirty = true; }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update == CanvasUpdate.PreRender) { m_VertsDirty = false; m_MaterialDirty = false; }
        }
        public virtual void LayoutComplete() { }
        public virtual void GraphicUpdateComplete() { }

        public virtual void SetNativeSize() { }

        /// <summary>Whether a raycast at sp may hit this graphic: no CanvasGroup above (up to one
        /// that ignores its parents) blocks raycasts. The rect test is the raycaster's.</summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            bool ignoreParentGroups = false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                bool stop = false;
                foreach (Component c in t.GetComponents<Component>())
                {
                    if (c is Canvas cv && cv.overrideSorting) stop = true;
                    if (!(c is ICanvasRaycastFilter filter)) continue;
                    CanvasGroup group = c as CanvasGroup;
                    if (group != null && (!group.enabled || ignoreParentGroups)) continue;
                    if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                    if (group != null && group.ignoreParentGroups) ignoreParentGroups = true;
                }
                if (stop) break;
            }
            return true;
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            Color from = crossFadeColor;
            Color to = new Color(useRGB ? targetColor.r : from.r, useRGB ? targetColor.g : from.g, useRGB ? targetColor.b : from.b, useAlpha ? targetColor.a : from.a);
            if (m_Tween != null) { StopCoroutine(m_Tween); m_Tween = null; }
            if (duration <= 0f || !gameObject.activeInHierarchy) { m_RendererColor = to; return; }
            m_Tween = StartCoroutine(Fade(from, to, duration, ignoreTimeScale));
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        private IEnumerator Fade(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            for (float elapsed = 0f; elapsed < duration; )
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                m_RendererColor = Color.Lerp(from, to, Mathf.Clamp01(elapsed / duration));
                yield return null;
            }
            m_RendererColor = to;
            m_Tween = null;
        }

        protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
        protected override void OnDisable() { if (rectTransform != null) LayoutRebuilder.MarkLayoutForRebuild(rectTransform); base.OnDisable(); }
        protected override void OnRectTransformDimensionsChange() { SetVerticesDirty(); }
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;
        public bool maskable { get { return m_Maskable; } set { if (m_Maskable != value) { m_Maskable = value; SetMaterialDirty(); } } }
    }
}
