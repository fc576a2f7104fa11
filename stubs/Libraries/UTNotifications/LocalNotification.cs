// Stand-in for UTNotifications' scheduled local notification: what Manager keeps for each Post/Schedule call.
using System;
using System.Collections.Generic;

namespace UTNotifications
{
	public class LocalNotification
	{
		public string title;
		public string text;
		public int id;
		public IDictionary<string, string> userData;
		public string notificationProfile;
		public int badgeNumber = -1;
		public DateTime triggerDateTime;
		/// <summary>0 for a one-shot notification.</summary>
		public int intervalSeconds;

		public override string ToString()
		{
			return "[LocalNotification " + id + " '" + title + "' at " + triggerDateTime.ToString("yyyy-MM-dd HH:mm:ss") + (intervalSeconds > 0 ? " every " + intervalSeconds + "s" : "") + "]";
		}
	}
}
