using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Seeded 2D gradient (Perlin) noise. Noise returns a smooth value in 0..1, the same for the
	/// same seed and point.
	/// </summary>
	public class Perlin
	{
		private readonly int[] perm = new int[512];

		public Perlin(int seed)
		{
			var rand = new System.Random(seed);
			var p = new int[256];
			for (int i = 0; i < 256; i++) { p[i] = i; }
			for (int i = 255; i > 0; i--)
			{
				int j = rand.Next(i + 1);
				int t = p[i]; p[i] = p[j]; p[j] = t;
			}
			for (int i = 0; i < 512; i++) { perm[i] = p[i & 255]; }
		}

		public float Noise(float x, float y)
		{
			int xi = Mathf.FloorToInt(x) & 255;
			int yi = Mathf.FloorToInt(y) & 255;
			float xf = x - Mathf.Floor(x);
			float yf = y - Mathf.Floor(y);
			float u = Fade(xf);
			float v = Fade(yf);

			int aa = perm[perm[xi] + yi];
			int ab = perm[perm[xi] + yi + 1];
			int ba = perm[perm[xi + 1] + yi];
			int bb = perm[perm[xi + 1] + yi + 1];

			float x1 = Mathf.Lerp(Grad(aa, xf, yf), Grad(ba, xf - 1, yf), u);
			float x2 = Mathf.Lerp(Grad(ab, xf, yf - 1), Grad(bb, xf - 1, yf - 1), u);
			// The raw value lies in about -1..1; it is mapped to 0..1.
			return Mathf.Clamp01((Mathf.Lerp(x1, x2, v) + 1f) * 0.5f);
		}

		private static float Fade(float t)
		{
			return t * t * t * (t * (t * 6 - 15) + 10);
		}

		private static float Grad(int hash, float x, float y)
		{
			switch (hash & 7)
			{
				case 0: return x + y;
				case 1: return -x + y;
				case 2: return x - y;
				case 3: return -x - y;
				case 4: return x;
				case 5: return -x;
				case 6: return y;
				default: return -y;
			}
		}
	}
}
