// Stand-in for Unity's TextAsset (UnityEngine): a file's text and bytes.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal byte[] m_Bytes = new byte[0];

        public TextAsset() { }
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }

        public byte[] bytes { get { return m_Bytes; } }
        public string text
        {
            get
            {
                var b = m_Bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }
}
