// Stand-in for Unity's mesh effects and masks (UnityEngine.UI): BaseMeshEffect, Shadow, Outline,
// Mask and RectMask2D, kept as settings (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        protected override void OnEnable() { base.OnEnable(); if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); base.OnDisable(); }
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        private const float kMaxEffectDistance = 600f;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; if (graphic != null) graphic.SetVerticesDirty(); } }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set
            {
                value.x = Mathf.Clamp(value.x, -kMaxEffectDistance, kMaxEffectDistance);
                value.y = Mathf.Clamp(value.y, -kMaxEffectDistance, kMaxEffectDistance);
                if (m_EffectDistance == value) return;
                m_EffectDistance = value;
                if (graphic != null) graphic.SetVerticesDirty();
            }
        }

        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; if (graphic != null) graphic.SetVerticesDirty(); } }
    }

    public class Outline : Shadow { }

    /// <summary>
    /// Unity's Mask, like its RectMask2D, is also an ICanvasRaycastFilter that rejects points
    /// outside its rect. These are not, so Graphic.Raycast still passes hits that fall outside a
    /// mask.
    /// </summary>
    public class Mask : UIBehaviour
    {
        [SerializeField] private bool m_ShowMaskGraphic = true;

        public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; if (graphic != null) graphic.SetMaterialDirty(); } }
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual bool MaskEnabled() { return IsActive() && graphic != null; }
    }

    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
}
