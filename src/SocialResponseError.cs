/// <summary>
/// Social response whose data holds an error code and message.
/// </summary>
public class SocialResponseError : SocialResponse
{
	public class ErrorData
	{
		public int errorCode;
		public string errorMessage;
	}

	public ErrorData data;
}
