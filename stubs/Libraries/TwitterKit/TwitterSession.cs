// Stand-in for TwitterKit's TwitterSession (TwitterKit.Unity): a signed-in Twitter user. No Twitter sign-in
// service exists here, so nothing creates one.
namespace TwitterKit.Unity
{
	public class TwitterSession
	{
		public long id;
		public string userName;

		public TwitterSession(long id, string userName)
		{
			this.id = id;
			this.userName = userName;
		}
	}
}
