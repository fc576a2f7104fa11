// Stand-in for Unity's text-rendering types that UI.Text uses (UnityEngine): Font, TextAnchor,
// FontStyle and the wrap modes.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    /// <summary>A font asset: only its name and default size (no glyphs are drawn here).</summary>
    public class Font : Object
    {
        [SerializeField] private int m_FontSize = 16;

        public Font() { }
        public Font(string name) { this.name = name; }

        public int fontSize { get { return m_FontSize; } }
        public bool dynamic { get { return true; } }
    }
}
