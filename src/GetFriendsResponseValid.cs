using System.Collections.Generic;

public class GetFriendsResponseValid : SocialResponse
{
	public class FriendLists
	{
		public List<GetFriendsResponseData> confirmed = new List<GetFriendsResponseData>();
	}

	public FriendLists data;
}
