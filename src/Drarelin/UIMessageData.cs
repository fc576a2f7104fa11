using System;

namespace Drarelin {
	/// <summary>
	/// A short message banner (help call, support message...). A OnPreMessageDisplay listener may
	/// set kill to drop it before it shows.
	/// </summary>
	public class UIMessageData {
		public DrarelinMessageType type = DrarelinMessageType.NONE;
		public string title;
		public string message;
		public PushNotificationData associatedPushData;
		public Action<UIMessageData> onClick;
		public float duration = 4f;
		public bool kill;

		public override string ToString() {
			return "[UIMessageData " + type + " \"" + title + "\" \"" + message + "\"]";
		}
	}
}
