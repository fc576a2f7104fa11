namespace Hedgehog.Pattern
{
	/// <summary>
	/// Holds the Hedgehog.Pattern namespace that BalloonLD imports; none of its types is used yet.
	/// </summary>
	internal static class PatternNamespace
	{
	}
}
