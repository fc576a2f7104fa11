using System;

namespace Drarelin
{
	/// <summary>
	/// Page views and UI events, logged locally like GameAnalytics (no analytics server exists).
	/// </summary>
	public static class AnalyticsManager
	{
		public static void SendEvent(string category, string action, string label = null, long value = -1)
		{
			GameAnalytics.Append(new { time = DateTime.UtcNow, hit = "event", category, action, label, value });
		}

		public static void SendPageView(string hostname, string page, string title = null)
		{
			GameAnalytics.Append(new { time = DateTime.UtcNow, hit = "pageview", hostname, page, title });
		}
	}
}
