namespace Drarelin {
	/// <summary>
	/// What a popup offers to share: the event's texts, its kind and its id.
	/// </summary>
	public class ShareData {
		public ShareType type = ShareType.UNKNOWN;
		public string title;
		public string message;
		public string message2;
		public string messageShare;
		public int objectID;
	}
}
