// Stand-in for Unity's Texture and Texture2D (UnityEngine): blank images that know their size
// (LoadImage reads the size from PNG or JPEG bytes).
using System;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        protected int m_Width, m_Height;

        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
    }

    public class Texture2D : Texture
    {
        Texture2D() : this(64, 64) { }
        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        // What Resources hands out for a texture path: a blank 64x64 image named after the path.
        public static Texture2D CreatePlaceholder(string name) => new Texture2D(64, 64) { name = name };

        public void Apply() { }

        // Takes the size from a PNG (IHDR) or JPEG (SOFn) header; false when the bytes are neither.
        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = BigEndian(data, 16, 4);
                m_Height = BigEndian(data, 20, 4);
                return true;
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    if (marker == 0xFF) { i++; continue; }
                    if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                    int len = BigEndian(data, i + 2, 2);
                    bool sof = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (sof)
                    {
                        m_Height = BigEndian(data, i + 5, 2);
                        m_Width = BigEndian(data, i + 7, 2);
                        return true;
                    }
                    i += 2 + len;
                }
            }
            // Unity leaves an 8x8 error image on failure.
            m_Width = 8; m_Height = 8;
            return false;
        }

        static int BigEndian(byte[] d, int at, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++) v = (v << 8) | d[at + k];
            return v;
        }
    }
}
