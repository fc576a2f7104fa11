// Stand-in for Unity's Random (UnityEngine): one seeded System.Random behind Unity's static API.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>
        /// Seeding starts a System.Random sequence, not Unity's own generator, so a given seed
        /// reproduces runs of this stub but not the values Unity yields for that seed.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }

        // [0, 1] inclusive, as Unity.
        public static float value => (float)(rng.Next(0, 16777217) / 16777216.0);

        public static float Range(float min, float max) => min + (max - min) * value;
        // Upper bound excluded; returns min when max <= min, as Unity.
        public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = rng.NextDouble() * 2 * System.Math.PI, r = System.Math.Sqrt(rng.NextDouble());
                return new Vector2((float)(r * System.Math.Cos(a)), (float)(r * System.Math.Sin(a)));
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = rng.NextDouble() * 2 - 1, a = rng.NextDouble() * 2 * System.Math.PI, r = System.Math.Sqrt(1 - z * z);
                return new Vector3((float)(r * System.Math.Cos(a)), (float)(r * System.Math.Sin(a)), (float)z);
            }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)System.Math.Pow(rng.NextDouble(), 1.0 / 3.0);
        public static Quaternion rotation
        {
            get
            {
                Vector3 axis = onUnitSphere;
                return Quaternion.AngleAxis(Range(0f, 360f), axis);
            }
        }

        public static Color ColorHSV() => ColorHSV(0f, 1f, 0f, 1f, 0f, 1f, 1f, 1f);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            Color c = Color.HSVToRGB(Mathf.Lerp(hueMin, hueMax, value), Mathf.Lerp(saturationMin, saturationMax, value), Mathf.Lerp(valueMin, valueMax, value), true);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
