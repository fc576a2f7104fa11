namespace Hedgehog.AI
{
	/// <summary>
	/// Holds the Hedgehog.AI namespace that activity files import; none of its types is used yet.
	/// </summary>
	internal static class AINamespace
	{
	}
}
