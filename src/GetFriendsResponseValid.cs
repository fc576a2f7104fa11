using System.Collections.Generic;

public class GetFriendsResponseValid : SocialResponse
{
	/// <summary>
	/// confirmed: the friends; received: the invitations waiting for this player; sent: the
	/// players this one invited.
	/// </summary>
	public class FriendLists
	{
		public List<GetFriendsResponseData> confirmed = new List<GetFriendsResponseData>();
		public List<GetFriendsResponseData> received = new List<GetFriendsResponseData>();
		public List<GetFriendsResponseData> sent = new List<GetFriendsResponseData>();
	}

	public FriendLists data;
}
