/// <summary>Double-precision counterparts of Mathf's helpers.</summary>
public static class Mathd
{
	/// <summary>Like Mathf.Lerp: t is clamped to 0..1.</summary>
	public static double Lerp(double a, double b, double t)
	{
		if (t < 0) { t = 0; }
		else if (t > 1) { t = 1; }
		return a + (b - a) * t;
	}
}
