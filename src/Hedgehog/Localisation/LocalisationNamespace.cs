namespace Hedgehog.Localisation
{
	/// <summary>
	/// Holds the Hedgehog.Localisation namespace that several files import; none of its types is
	/// used yet.
	/// </summary>
	internal static class LocalisationNamespace
	{
	}
}
