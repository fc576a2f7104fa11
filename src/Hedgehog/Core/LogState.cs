namespace Hedgehog.Core
{
	/// <summary>
	/// Severity of a ManagedLog.
	/// </summary>
	public enum LogState
	{
		INFO,
		WARNING,
		ERROR,
	}
}
