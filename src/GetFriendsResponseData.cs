/// <summary>
/// A friend as the friend routes give it.
/// </summary>
public class GetFriendsResponseData
{
	public string usid;
	public string pseudo;
}
