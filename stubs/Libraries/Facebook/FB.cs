// Stand-in for the Facebook SDK's FB (Facebook.Unity): its share dialog. No Facebook service exists here:
// it takes the post and says so in the log.
using System;

namespace Facebook.Unity
{
	public static class FB
	{
		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null)
		{
			UnityEngine.Debug.Log("[Facebook] shared \"" + contentTitle + "\": " + contentDescription + (contentURL != null ? " " + contentURL : ""));
		}
	}
}
