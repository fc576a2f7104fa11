// Stand-in for Unity's UI Text (UnityEngine.UI): the string and its font settings, with preferred
// sizes estimated from the text length and font size (see TextMetrics).
using System;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_AlignByGeometry;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float m_LineSpacing = 1f;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text)) return;
                    m_Text = "";
                }
                else if (m_Text == value) return;
                else m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font { get { return m_Font; } set { if (m_Font != value) { m_Font = value; SetAllDirty(); } } }
        public int fontSize { get { return m_FontSize; } set { if (m_FontSize != value) { m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; SetVerticesDirty(); } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }

        /// <summary>
        /// Always null in this stub; Unity's Text returns the texture of the font's material when a
        /// font with one is set.
        /// </summary>
        public override Texture mainTexture { get { return null; } }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth { get { return 0; } }
        public virtual float preferredWidth { get { return TextMetrics.PreferredWidth(m_Text, m_RichText, m_FontSize); } }
        public virtual float flexibleWidth { get { return -1; } }
        public virtual float minHeight { get { return 0; } }
        /// <summary>Wrapped at the current width unless the text overflows horizontally.</summary>
        public virtual float preferredHeight
        {
            get
            {
                float wrap = m_HorizontalOverflow == HorizontalWrapMode.Wrap && rectTransform != null ? rectTransform.rect.width : 0f;
                return TextMetrics.PreferredHeight(m_Text, m_RichText, m_FontSize, m_LineSpacing, wrap);
            }
        }
        public virtual float flexibleHeight { get { return -1; } }
        public virtual int layoutPriority { get { return 0; } }
    }
}
