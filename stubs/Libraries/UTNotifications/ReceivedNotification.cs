// Stand-in for UTNotifications' ReceivedNotification: a notification delivered to (or clicked in) the app.
using System.Collections.Generic;

namespace UTNotifications
{
	/// <summary>
	/// Keeps the fields as given, and a null userData becomes an empty dictionary.
	/// </summary>
	public class ReceivedNotification
	{
		public readonly string title;
		public readonly string text;
		public readonly int id;
		public readonly IDictionary<string, string> userData;
		public readonly string notificationProfile;
		public readonly int badgeNumber;

		public ReceivedNotification(string title, string text, int id, IDictionary<string, string> userData, string notificationProfile = null, int badgeNumber = -1)
		{
			this.title = title;
			this.text = text;
			this.id = id;
			this.userData = userData ?? new Dictionary<string, string>();
			this.notificationProfile = notificationProfile;
			this.badgeNumber = badgeNumber;
		}
	}
}
