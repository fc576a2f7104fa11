// Stand-in for AHEasing's Easing class (Robert Penner's equations): t = time, b = start, c = change, d = duration.

namespace UnityEngine
{
    /// <summary>
    /// Cubic and bounce curves run from b to b + c over duration d, and BounceEaseIn mirrors
    /// BounceEaseOut in time.
    /// </summary>
    public static class Easing
    {
        public static double CubicEaseOut(double t, double b, double c, double d)
        {
            t = t / d - 1;
            return c * (t * t * t + 1) + b;
        }

        public static double CubicEaseInOut(double t, double b, double c, double d)
        {
            if ((t /= d / 2) < 1) return c / 2 * t * t * t + b;
            t -= 2;
            return c / 2 * (t * t * t + 2) + b;
        }

        public static double BounceEaseIn(double t, double b, double c, double d) => c - BounceEaseOut(d - t, 0, c, d) + b;

        public static double BounceEaseOut(double t, double b, double c, double d)
        {
            if ((t /= d) < 1 / 2.75) return c * (7.5625 * t * t) + b;
            if (t < 2 / 2.75) return c * (7.5625 * (t -= 1.5 / 2.75) * t + .75) + b;
            if (t < 2.5 / 2.75) return c * (7.5625 * (t -= 2.25 / 2.75) * t + .9375) + b;
            return c * (7.5625 * (t -= 2.625 / 2.75) * t + .984375) + b;
        }
    }
}
