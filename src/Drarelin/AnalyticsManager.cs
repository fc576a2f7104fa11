namespace Drarelin
{
	/// <summary>
	/// UI events and page views, queued with the game's analytics events (event/create_event):
	/// the category and action (or "PageView" and the page) name the event, the label or title
	/// goes as its string value.
	/// </summary>
	public static class AnalyticsManager
	{
		public static void SendEvent(string category, string action, string label = null, long value = -1)
		{
			Queue(category, action, label, value);
		}

		public static void SendPageView(string hostname, string page, string title = null)
		{
			Queue("PageView", page, title, -1);
		}

		static void Queue(string category, string type, string label, long value)
		{
			if (GameController.instance == null) return;
			GameController.instance.analytics.Queue(new GameAnalytics.AnalyticsEvent { category = category, type = type, stringValue = label ?? "-1", integerValue = value });
		}
	}
}
