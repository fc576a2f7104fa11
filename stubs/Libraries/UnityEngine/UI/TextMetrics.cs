// Stand-in helper for the text size estimates of UI.Text and TMPro (no font rasterizer here): an
// average glyph is half the font size wide and a line is 1.15 font sizes high.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public static class TextMetrics
    {
        public const float GlyphWidth = 0.5f, LineHeight = 1.15f;
        private static readonly Regex s_Tags = new Regex("<[^<>]*>");

        public static string StripRichText(string text) { return string.IsNullOrEmpty(text) ? "" : s_Tags.Replace(text, ""); }

        /// <summary>Width of the longest line, unwrapped.</summary>
        public static float PreferredWidth(string text, bool richText, float fontSize)
        {
            string s = richText ? StripRichText(text) : text ?? "";
            float max = 0;
            foreach (string line in s.Split('\n')) max = Mathf.Max(max, line.Length * fontSize * GlyphWidth);
            return max;
        }

        /// <summary>Height of the lines once wrapped at wrapWidth (no wrapping if wrapWidth &lt;= 0).</summary>
        public static float PreferredHeight(string text, bool richText, float fontSize, float lineSpacing, float wrapWidth)
        {
            string s = richText ? StripRichText(text) : text ?? "";
            if (s.Length == 0) return 0;
            return LineCount(s, fontSize, wrapWidth) * fontSize * LineHeight * lineSpacing;
        }

        public static int LineCount(string s, float fontSize, float wrapWidth)
        {
            float glyph = fontSize * GlyphWidth;
            int lines = 0;
            foreach (string line in s.Split('\n'))
            {
                lines++;
                if (wrapWidth <= 0 || glyph <= 0 || line.Length * glyph <= wrapWidth) continue;
                int perLine = Mathf.Max(1, Mathf.FloorToInt(wrapWidth / glyph));
                int used = 0;
                foreach (string word in line.Split(' '))
                {
                    int len = word.Length;
                    int need = used == 0 ? len : used + 1 + len;
                    if (need <= perLine) { used = need; continue; }
                    if (used > 0) lines++;
                    // A word longer than a line is broken over several lines.
                    lines += (len - 1) / perLine;
                    used = len - ((len - 1) / perLine) * perLine;
                }
            }
            return lines;
        }
    }
}
