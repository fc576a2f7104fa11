// Stand-in for TwitterKit's Twitter (TwitterKit.Unity): its tweet composer. No Twitter service exists here:
// it takes the tweet and says so in the log.
namespace TwitterKit.Unity
{
	public static class Twitter
	{
		public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags = null)
		{
			string tags = hashtags != null && hashtags.Length > 0 ? " #" + string.Join(" #", hashtags) : "";
			UnityEngine.Debug.Log("[Twitter] tweeted: " + text + tags);
		}
	}
}
