/*
 * Keeps the last user's id and name as JSON inside the base file's content. WriteToFile serializes
 * both fields into content and stamps the Unix time in seconds before the base write, and
 * LoadFromFile parses content back into the fields after the base read.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Remembers the last player who logged in on this device, so the next launch logs in again
	/// without the login screen.
	/// </summary>
	public class LoginCookie : LocalSaveFile
	{
		public string lastUserID;
		public string lastUserName;

		class CookieData
		{
			public string lastUserID;
			public string lastUserName;
		}

		public LoginCookie(string folder, string fileName, bool encrypt) : base(folder, fileName, encrypt) { }

		public override bool LoadFromFile()
		{
			if (!base.LoadFromFile()) return false;
			try
			{
				CookieData d = JsonConvert.DeserializeObject<CookieData>(content ?? string.Empty);
				lastUserID = d != null ? d.lastUserID : null;
				lastUserName = d != null ? d.lastUserName : null;
				return true;
			}
			catch (Exception e)
			{
				Debug.LogError("[LoginCookie] " + e.Message);
				return false;
			}
		}

		public override bool WriteToFile(bool force = true)
		{
			// Setting content always marks the file dirty, so even a call with force false writes.
			content = JsonConvert.SerializeObject(new CookieData { lastUserID = lastUserID, lastUserName = lastUserName });
			lastSavedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			return base.WriteToFile(force);
		}

		/// <summary>
		/// This only empties the fields in memory; the file keeps them until WriteToFile runs.
		/// </summary>
		public void Clear()
		{
			lastUserID = null;
			lastUserName = null;
		}
	}
}
