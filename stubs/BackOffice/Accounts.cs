// Stands in for the game's server: the player accounts (profile values, password, usid, friends), kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace BackOffice
{
	sealed class Account
	{
		public int playerId;
		public string usid;
		public string salt;
		public string passHash;
		/// <summary>The profile values by their form field name (username, pseudo, mail, progression...).</summary>
		public Dictionary<string, string> values = new Dictionary<string, string>();
		public List<string> friends = new List<string>();     // confirmed friends' usids
		public List<string> invitedBy = new List<string>();   // usids whose invitation waits for this account
		public List<JObject> messages = new List<JObject>();  // friends' messages to this account
		public List<JObject> events = new List<JObject>();
		public List<JObject> impactAnswers = new List<JObject>();

		public string this[string field]
		{
			get { string v; return values.TryGetValue(field, out v) ? v : null; }
			set { values[field] = value; }
		}

		public string username { get { return this["username"]; } }
		public string pseudo { get { return this["pseudo"]; } }
	}

	sealed class Accounts
	{
		/// <summary>Every profile value, with its default; the numeric ones go out as numbers.</summary>
		public static readonly string[] Fields = { "username", "pseudo", "fbid", "mail", "birthdate", "gender", "creation_time",
			"game_type", "game_mode", "survey_one", "survey_two", "progression", "last_saved_time", "friendly_code", "push_id", "platform" };
		static readonly string[] Defaults = { "", "", "-1", "", "0", "", "-1", "0", "0", "{}", "0", "{}", "-1", "", "", "" };
		static readonly HashSet<string> IntFields = new HashSet<string> { "birthdate", "game_type", "game_mode", "survey_two" };
		static readonly HashSet<string> LongFields = new HashSet<string> { "creation_time", "last_saved_time" };

		public const int USERNAME_MIN = 3, USERNAME_MAX = 32, PSEUDO_MIN = 2, PSEUDO_MAX = 24;

		public readonly List<Account> all = new List<Account>();
		readonly Dictionary<string, Account> byUsid = new Dictionary<string, Account>();
		int lastPlayerId;

		public Account ByUsid(string usid)
		{
			Account a;
			return !string.IsNullOrEmpty(usid) && byUsid.TryGetValue(usid, out a) ? a : null;
		}

		public Account ByValue(string field, string value)
		{
			if (string.IsNullOrEmpty(value)) return null;
			return all.Find(a => string.Equals(a[field], value, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>A new account from the posted values (already checked), with a fresh usid and friendly code.</summary>
		public Account Create(IDictionary<string, string> form)
		{
			Account a = new Account();
			a.playerId = ++lastPlayerId;
			do a.usid = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant(); while (byUsid.ContainsKey(a.usid));
			for (int i = 0; i < Fields.Length; i++) a[Fields[i]] = Defaults[i];
			foreach (string f in Fields)
			{
				string v;
				if (form.TryGetValue(f, out v) && ValueError(f, v) == null) a[f] = v.Trim();
			}
			a["creation_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
			a["friendly_code"] = NewFriendlyCode();
			SetPassword(a, form.TryGetValue("pass", out string pass) ? pass : "");
			all.Add(a);
			byUsid[a.usid] = a;
			return a;
		}

		public void Delete(Account a)
		{
			all.Remove(a);
			byUsid.Remove(a.usid);
			foreach (Account other in all)
			{
				other.friends.Remove(a.usid);
				other.invitedBy.Remove(a.usid);
			}
		}

		string NewFriendlyCode()
		{
			const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			string code;
			do
			{
				StringBuilder sb = new StringBuilder();
				for (int i = 0; i < 6; i++) sb.Append(chars[RandomNumberGenerator.GetInt32(chars.Length)]);
				code = sb.ToString();
			} while (ByValue("friendly_code", code) != null);
			return code;
		}

		public static void SetPassword(Account a, string pass)
		{
			a.salt = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
			a.passHash = Hash(a.salt, pass);
		}

		public static bool CheckPassword(Account a, string pass)
		{
			return a.passHash == Hash(a.salt, pass ?? "");
		}

		static string Hash(string salt, string pass)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + ":" + pass)));
		}

		/// <summary>The error text (ResponseErrors) refusing this value, null when it is fine; self is the account that keeps it.</summary>
		public string Check(string field, string value, Account self)
		{
			string error = ValueError(field, value);
			if (error != null) return error;
			value = value.Trim();
			Account owner;
			switch (field)
			{
				case "username":
					owner = ByValue("username", value);
					return owner != null && owner != self ? "TAKEN USERNAME !" : null;
				case "mail":
					owner = ByValue("mail", value);
					return owner != null && owner != self ? "TAKEN EMAIL !" : null;
				case "friendly_code":
					owner = ByValue("friendly_code", value);
					return owner != null && owner != self ? "TAKEN FRIENDLY CODE" : null;
			}
			return null;
		}

		/// <summary>The checks that don't look at the other accounts.</summary>
		static string ValueError(string field, string value)
		{
			value = (value ?? "").Trim();
			switch (field)
			{
				case "username":
					if (value.Length < USERNAME_MIN) return "USERNAME TOO SHORT";
					if (value.Length > USERNAME_MAX) return "USERNAME TOO LONG";
					foreach (char c in value)
						if (!char.IsLetterOrDigit(c) && "._-@+".IndexOf(c) < 0) return "INVALID USERNAME !";
					return null;
				case "pseudo":
					if (value.Length < PSEUDO_MIN) return "PSEUDO TOO SHORT";
					if (value.Length > PSEUDO_MAX) return "PSEUDO TOO LONG";
					foreach (char c in value)
						if (char.IsControl(c) || "<>\"\\".IndexOf(c) >= 0) return "INVALID PSEUDO !";
					return null;
				case "mail":
					int at = value.IndexOf('@');
					bool ok = at > 0 && at == value.LastIndexOf('@') && value.IndexOf('.', at) > at + 1 && !value.EndsWith(".") && value.IndexOf(' ') < 0;
					return ok ? null : "INVALID EMAIL !";
				case "friendly_code":
					return value.Length > 0 ? null : "INVALID FRIENDLY CODE";
			}
			if (IntFields.Contains(field) && !int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _)) return "INVALID " + field.ToUpperInvariant();
			if (LongFields.Contains(field) && !long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _)) return "INVALID " + field.ToUpperInvariant();
			return null;
		}

		/// <summary>A profile value as it goes out: numbers as numbers, the rest as text.</summary>
		public static JToken Value(Account a, string field)
		{
			string v = a[field] ?? "";
			if (IntFields.Contains(field)) return int.Parse(v, CultureInfo.InvariantCulture);
			if (LongFields.Contains(field)) return long.Parse(v, CultureInfo.InvariantCulture);
			return v;
		}

		/// <summary>The answer of a log-in, in the shape of the game's LoginResponse.</summary>
		public static JObject LoginAnswer(Account a)
		{
			JObject o = new JObject();
			o["player_id"] = a.playerId;
			o["usid"] = a.usid;
			foreach (string f in Fields) o[f] = Value(a, f);
			o["company_FK"] = 0; // no company: the B2B accounts are not served here
			o["name"] = "";
			o["presentation"] = "";
			o["logoURL"] = "";
			return o;
		}
	}
}
