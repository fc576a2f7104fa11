using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The frame of every friend route's reply: success, then the route's data or an error.
/// </summary>
public class SocialResponse
{
	public bool success;

	public static bool TestResponseSuccess(string text)
	{
		try
		{
			SocialResponse response = JsonConvert.DeserializeObject<SocialResponse>(text);
			return response != null && response.success;
		}
		catch (Exception e)
		{
			Debug.LogWarning("[SocialResponse] unreadable reply: " + e.Message);
			return false;
		}
	}
}
