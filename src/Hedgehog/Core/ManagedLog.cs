using UnityEngine;

namespace Hedgehog.Core
{
	/// <summary>
	/// A log message with a category and details, written to the Unity console at the chosen
	/// severity.
	/// </summary>
	public class ManagedLog
	{
		public string category;
		public string message;
		public string details;

		public ManagedLog(string category, string message, string details)
		{
			this.category = category;
			this.message = message;
			this.details = details;
		}

		public void Log(LogState state)
		{
			string text = "[" + category + "] " + message + (string.IsNullOrEmpty(details) ? "" : " (" + details + ")");
			switch (state)
			{
				case LogState.ERROR:
					Debug.LogError(text);
					break;
				case LogState.WARNING:
					Debug.LogWarning(text);
					break;
				default:
					Debug.Log(text);
					break;
			}
		}

		public override string ToString()
		{
			return "[" + category + "] " + message + " (" + details + ")";
		}
	}
}
