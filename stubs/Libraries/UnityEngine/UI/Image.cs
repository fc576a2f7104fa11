// Stand-in for Unity's Image and RawImage (UnityEngine.UI): sprite / texture, fill settings and the
// native and preferred sizes taken from the sprite.
using System;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic, ILayoutElement
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        [SerializeField] private Sprite m_Sprite;
        [NonSerialized] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;
        [SerializeField] private bool m_UseSpriteMesh;
        [SerializeField] private float m_PixelsPerUnitMultiplier = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { if (m_Sprite != value) { m_Sprite = value; SetAllDirty(); } }
        }

        /// <summary>Shown instead of sprite while set; reads back the sprite shown.</summary>
        public Sprite overrideSprite
        {
            get { return activeSprite; }
            set { if (m_OverrideSprite != value) { m_OverrideSprite = value; SetAllDirty(); } }
        }

        private Sprite activeSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } }

        public Type type { get { return m_Type; } set { if (m_Type != value) { m_Type = value; SetVerticesDirty(); } } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; SetVerticesDirty(); } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; SetVerticesDirty(); } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { if (m_FillMethod != value) { m_FillMethod = value; m_FillOrigin = 0; SetVerticesDirty(); } } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; SetVerticesDirty(); } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; SetVerticesDirty(); } }
        public bool useSpriteMesh { get { return m_UseSpriteMesh; } set { m_UseSpriteMesh = value; SetVerticesDirty(); } }
        public float pixelsPerUnitMultiplier { get { return m_PixelsPerUnitMultiplier; } set { m_PixelsPerUnitMultiplier = Mathf.Max(0.01f, value); } }

        /// <summary>
        /// Always false in this stub, unlike Unity, which returns true when the active sprite has a
        /// nonzero border.
        /// </summary>
        public bool hasBorder { get { return false; } }

        /// <summary>Sprite pixels per canvas unit: the sprite's pixelsPerUnit over the canvas's reference one.</summary>
        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = activeSprite != null ? activeSprite.pixelsPerUnit : 100f;
                Canvas c = canvas;
                float referencePixelsPerUnit = c != null ? c.referencePixelsPerUnit : 100f;
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        public override Texture mainTexture
        {
            get
            {
                if (activeSprite != null) return activeSprite.texture;
                // Without a sprite or material texture this stub returns null, unlike Unity, which
                // falls back to a white texture.
                return material != null ? material.mainTexture : null;
            }
        }

        public override void SetNativeSize()
        {
            if (activeSprite == null) return;
            float w = activeSprite.rect.width / pixelsPerUnit;
            float h = activeSprite.rect.height / pixelsPerUnit;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(w, h);
            SetAllDirty();
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        /// <summary>
        /// Always the sprite's full rect here, whereas Unity uses the sprite's minimum border size
        /// for the Sliced and Tiled types (likewise for preferredHeight).
        /// </summary>
        public virtual float preferredWidth { get { return activeSprite == null ? 0 : activeSprite.rect.width / pixelsPerUnit; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        public virtual float preferredHeight { get { return activeSprite == null ? 0 : activeSprite.rect.height / pixelsPerUnit; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return m_Texture; } set { if (m_Texture != value) { m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } } }
        public Rect uvRect { get { return m_UVRect; } set { if (m_UVRect != value) { m_UVRect = value; SetVerticesDirty(); } } }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null) return m_Texture;
                // Null with no texture, unlike Unity's white fallback texture.
                return material != null ? material.mainTexture : null;
            }
        }

        public override void SetNativeSize()
        {
            Texture tex = mainTexture;
            if (tex == null) return;
            int w = Mathf.RoundToInt(tex.width * uvRect.width);
            int h = Mathf.RoundToInt(tex.height * uvRect.height);
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(w, h);
        }
    }
}
