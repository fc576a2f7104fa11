// Stand-in for Unity's Gradient (UnityEngine): colour and alpha keys evaluated over 0..1.
using System;

namespace UnityEngine
{
    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient
    {
        GradientColorKey[] m_Color = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        GradientAlphaKey[] m_Alpha = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public GradientMode mode { get; set; } = GradientMode.Blend;

        public GradientColorKey[] colorKeys
        {
            get => (GradientColorKey[])m_Color.Clone();
            set { m_Color = (GradientColorKey[])value.Clone(); Array.Sort(m_Color, (a, b) => a.time.CompareTo(b.time)); }
        }
        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_Alpha.Clone();
            set { m_Alpha = (GradientAlphaKey[])value.Clone(); Array.Sort(m_Alpha, (a, b) => a.time.CompareTo(b.time)); }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            if (m_Color.Length > 0)
            {
                int i = Find(m_Color.Length, k => m_Color[k].time, time, out float f);
                c = f <= 0f ? m_Color[i].color : Color.LerpUnclamped(m_Color[i].color, m_Color[i + 1].color, f);
            }
            if (m_Alpha.Length > 0)
            {
                int i = Find(m_Alpha.Length, k => m_Alpha[k].time, time, out float f);
                c.a = f <= 0f ? m_Alpha[i].alpha : Mathf.LerpUnclamped(m_Alpha[i].alpha, m_Alpha[i + 1].alpha, f);
            }
            else c.a = 1f;
            return c;
        }

        // Index of the key at or before time, and the blend factor towards the next one.
        int Find(int n, Func<int, float> timeOf, float time, out float f)
        {
            f = 0f;
            if (time <= timeOf(0)) return 0;
            if (time >= timeOf(n - 1)) return n - 1;
            int i = 0;
            while (timeOf(i + 1) < time) i++;
            if (mode == GradientMode.Fixed) { i++; return i; } // Fixed: the next key's value holds over the span
            float span = timeOf(i + 1) - timeOf(i);
            f = span > 0f ? (time - timeOf(i)) / span : 1f;
            return i;
        }
    }
}
