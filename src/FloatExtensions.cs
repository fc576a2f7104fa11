/// <summary>Number helpers used as extension methods.</summary>
public static class FloatExtensions
{
	/// <summary>
	/// Maps value linearly from from1..to1 onto from2..to2, without clamping; e.g. 1 from 0..2
	/// onto 0.5..10 gives 5.25.
	/// </summary>
	public static float Remap(this float value, float from1, float to1, float from2, float to2)
	{
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}
}
