// Stand-in for TextMeshPro's TMP_Text, TextMeshProUGUI and TextMeshPro (TMPro): the text and its
// settings, with preferred sizes estimated from the text length and font size (no mesh is built).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Every setter marks the graphic's vertices and often its layout dirty, and the text setter
    /// skips a string equal to the current one. Preferred width is measured unwrapped with the left
    /// and right margins added. Preferred height wraps at the rect's width less those margins when
    /// word wrapping is on, and stretches lines by the lineSpacing factor. In SetText,
    /// syncTextInputBox is ignored.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36;
        [SerializeField] protected float m_fontSizeMin = 18;
        [SerializeField] protected float m_fontSizeMax = 72;
        [SerializeField] protected bool m_enableAutoSizing;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected bool m_enableWordWrapping = true;
        [SerializeField] protected TextOverflowModes m_overflowMode = TextOverflowModes.Overflow;
        [SerializeField] protected bool m_isRichText = true;
        [SerializeField] protected bool m_isRightToLeft;
        [SerializeField] protected Vector4 m_margin;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected float m_characterSpacing;
        [SerializeField] protected int m_maxVisibleCharacters = 99999;
        [SerializeField] protected int m_maxVisibleLines = 99999;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text == value) return;
                m_text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public void SetText(string sourceText) { text = sourceText; }
        public void SetText(string sourceText, bool syncTextInputBox) { text = sourceText; }

        /// <summary>The text without its rich-text tags.</summary>
        public string GetParsedText() { return m_isRichText ? TextMetrics.StripRichText(m_text) : m_text ?? ""; }

        public TMP_FontAsset font { get { return m_fontAsset; } set { if (m_fontAsset != value) { m_fontAsset = value; SetAllDirty(); } } }
        public virtual Material fontSharedMaterial
        {
            get { return m_sharedMaterial != null ? m_sharedMaterial : m_fontAsset != null ? m_fontAsset.material : null; }
            set { m_sharedMaterial = value; SetMaterialDirty(); }
        }
        public float fontSize { get { return m_fontSize; } set { if (m_fontSize != value) { m_fontSize = value; SetVerticesDirty(); SetLayoutDirty(); } } }
        public float fontSizeMin { get { return m_fontSizeMin; } set { m_fontSizeMin = value; SetVerticesDirty(); } }
        public float fontSizeMax { get { return m_fontSizeMax; } set { m_fontSizeMax = value; SetVerticesDirty(); } }
        public bool enableAutoSizing { get { return m_enableAutoSizing; } set { m_enableAutoSizing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public FontStyles fontStyle { get { return m_fontStyle; } set { m_fontStyle = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public TextAlignmentOptions alignment { get { return m_textAlignment; } set { m_textAlignment = value; SetVerticesDirty(); } }
        public bool enableWordWrapping { get { return m_enableWordWrapping; } set { m_enableWordWrapping = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public TextOverflowModes overflowMode { get { return m_overflowMode; } set { m_overflowMode = value; SetVerticesDirty(); } }
        public bool richText { get { return m_isRichText; } set { m_isRichText = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool isRightToLeftText { get { return m_isRightToLeft; } set { m_isRightToLeft = value; SetVerticesDirty(); } }
        /// <summary>Left, top, right, bottom.</summary>
        public virtual Vector4 margin { get { return m_margin; } set { m_margin = value; SetVerticesDirty(); SetLayoutDirty(); } }
        /// <summary>Extra space between lines, in hundredths of the font size.</summary>
        public float lineSpacing { get { return m_lineSpacing; } set { m_lineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float characterSpacing { get { return m_characterSpacing; } set { m_characterSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; SetVerticesDirty(); } }
        public int maxVisibleLines { get { return m_maxVisibleLines; } set { m_maxVisibleLines = value; SetVerticesDirty(); } }

        public float alpha { get { return color.a; } set { Color c = color; c.a = value; color = c; } }

        /// <summary>Rebuilds the mesh now (there is none here).</summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }

        public Vector2 GetPreferredValues() { return new Vector2(preferredWidth, preferredHeight); }
        public Vector2 GetPreferredValues(string text) { return GetPreferredValues(text, WrapWidth(), 0); }
        public Vector2 GetPreferredValues(float width, float height) { return GetPreferredValues(m_text, width, height); }
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            float w = TextMetrics.PreferredWidth(text, m_isRichText, m_fontSize) + m_margin.x + m_margin.z;
            float wrap = m_enableWordWrapping ? width - m_margin.x - m_margin.z : 0f;
            float h = TextMetrics.PreferredHeight(text, m_isRichText, m_fontSize, LineFactor(), wrap) + m_margin.y + m_margin.w;
            return new Vector2(w, h);
        }

        private float WrapWidth() { return rectTransform != null ? rectTransform.rect.width : 0f; }
        private float LineFactor() { return 1f + m_lineSpacing / 100f / TextMetrics.LineHeight; }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float preferredWidth { get { return GetPreferredValues(m_text, 0, 0).x; } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        /// <summary>Wrapped at the current width (less the margins) when word wrapping is on.</summary>
        public virtual float preferredHeight { get { return GetPreferredValues(m_text, WrapWidth(), 0).y; } }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
    }

    /// <summary>TMP text drawn by a canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>TMP text drawn in the world by a mesh renderer.</summary>
    public class TextMeshPro : TMP_Text
    {
        [SerializeField] private int m_SortingOrder;
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }
}
