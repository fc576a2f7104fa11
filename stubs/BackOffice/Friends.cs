// Stands in for the game's server: the friend routes (invitations, confirmations, removal, help calls, messages).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace BackOffice
{
	/// <summary>A push the server sends to a player's device: what the game's PushNotificationData reads.</summary>
	public sealed class Push
	{
		public string title, text;
		public Dictionary<string, string> userData = new Dictionary<string, string>();
	}

	/// <summary>
	/// Replies in the game's SocialResponse shapes: { success: true, data: {...} } or
	/// { success: false, data: { errorCode, errorMessage } } (SocialResponseError).
	/// </summary>
	sealed class Friends
	{
		public const int INCORRECT_USID = 1, INCORRECT_ACCOUNT = 2, SELF = 3, ALREADY_FRIENDS = 4, ALREADY_INVITED = 5,
			NO_INVITATION = 6, NOT_FRIENDS = 7, INCORRECT_HELP_CALL = 8, EMPTY_MESSAGE = 9;

		sealed class HelpCall
		{
			public int id;
			public string usid;
			public string message;
			public long time;
		}

		readonly Accounts accounts;
		readonly List<HelpCall> helpCalls = new List<HelpCall>();
		/// <summary>The pushes sent to each device (by the push token its player registered), until it takes them.</summary>
		readonly Dictionary<string, List<Push>> pushes = new Dictionary<string, List<Push>>();
		int lastHelpCallId, lastMessageId;

		public Friends(Accounts accounts)
		{
			this.accounts = accounts;
		}

		static JObject Ok(JObject data)
		{
			return new JObject { ["success"] = true, ["data"] = data ?? new JObject() };
		}

		static JObject Error(int code, string message)
		{
			return new JObject { ["success"] = false, ["data"] = new JObject { ["errorCode"] = code, ["errorMessage"] = message } };
		}

		static JObject Friend(Account a)
		{
			return new JObject { ["usid"] = a.usid, ["pseudo"] = a.pseudo };
		}

		static string Field(IDictionary<string, string> form, string name)
		{
			string v;
			return form.TryGetValue(name, out v) ? v.Trim() : "";
		}

		public JObject Handle(string route, IDictionary<string, string> form)
		{
			Account me = accounts.ByUsid(Field(form, "usid"));
			if (me == null) return Error(INCORRECT_USID, "INCORRECT USID");
			switch (route)
			{
				case "friend/getFriends": return GetFriends(me);
				case "friend/helpCall": return CallForHelp(me, Field(form, "message"));
			}

			// The other routes name a friend: friend_usid, or for an invitation the friendly_code too.
			Account other = accounts.ByUsid(Field(form, "friend_usid"));
			if (other == null && route == "friend/add") other = accounts.ByValue("friendly_code", Field(form, "friendly_code"));
			if (other == null) return Error(INCORRECT_ACCOUNT, "INCORRECT ACCOUNT");
			if (other == me) return Error(SELF, "CANNOT BEFRIEND YOURSELF");

			switch (route)
			{
				case "friend/add":
					if (me.friends.Contains(other.usid)) return Error(ALREADY_FRIENDS, "ALREADY FRIENDS");
					if (other.invitedBy.Contains(me.usid)) return Error(ALREADY_INVITED, "ALREADY INVITED");
					// Both invited each other: that is a confirmation.
					if (me.invitedBy.Contains(other.usid)) return Confirm(me, other);
					other.invitedBy.Add(me.usid);
					return Ok(Status(other, "invited"));

				case "friend/confirmFriend":
					if (!me.invitedBy.Contains(other.usid)) return Error(NO_INVITATION, "NO INVITATION");
					return Confirm(me, other);

				case "friend/cancelInvitation":
					// Takes back an invitation sent, or declines one received.
					if (!other.invitedBy.Remove(me.usid) && !me.invitedBy.Remove(other.usid)) return Error(NO_INVITATION, "NO INVITATION");
					return Ok(Status(other, "cancelled"));

				case "friend/remove":
					if (!me.friends.Remove(other.usid)) return Error(NOT_FRIENDS, "NOT FRIENDS");
					other.friends.Remove(me.usid);
					return Ok(Status(other, "removed"));

				case "friend/sendMessage":
					return SendMessage(me, other, Field(form, "help_call_id"), Field(form, "message"));
			}
			return null;
		}

		static JObject Status(Account other, string status)
		{
			JObject o = Friend(other);
			o["status"] = status;
			return o;
		}

		static JObject Confirm(Account me, Account other)
		{
			me.invitedBy.Remove(other.usid);
			other.invitedBy.Remove(me.usid);
			if (!me.friends.Contains(other.usid)) me.friends.Add(other.usid);
			if (!other.friends.Contains(me.usid)) other.friends.Add(me.usid);
			return Ok(Status(other, "confirmed"));
		}

		JObject GetFriends(Account me)
		{
			JArray confirmed = new JArray(), received = new JArray(), sent = new JArray(), calls = new JArray();
			foreach (string usid in me.friends) confirmed.Add(Friend(accounts.ByUsid(usid)));
			foreach (string usid in me.invitedBy) received.Add(Friend(accounts.ByUsid(usid)));
			foreach (Account a in accounts.all)
				if (a.invitedBy.Contains(me.usid)) sent.Add(Friend(a));
			foreach (HelpCall h in helpCalls)
			{
				Account caller = accounts.ByUsid(h.usid);
				if (caller != null && me.friends.Contains(h.usid))
					calls.Add(new JObject { ["helpCallId"] = h.id, ["usid"] = h.usid, ["pseudo"] = caller.pseudo, ["message"] = h.message, ["time"] = h.time });
			}
			return Ok(new JObject
			{
				["confirmed"] = confirmed,
				["received"] = received,
				["sent"] = sent,
				["helpCalls"] = calls,
				["messages"] = new JArray(me.messages),
			});
		}

		public List<Push> TakePushes(string token)
		{
			List<Push> list;
			if (!pushes.TryGetValue(token, out list)) return new List<Push>();
			pushes.Remove(token);
			return list;
		}

		/// <summary>
		/// A push from a friend to the account's device, queued under its registered push token
		/// (none registered, no device gets it): action is a PushNotificationAction name.
		/// </summary>
		void SendPush(string usid, Account from, string action, int helpCallId, string text)
		{
			string token = accounts.ByUsid(usid)["push_id"];
			if (string.IsNullOrEmpty(token)) return;
			Push p = new Push { title = from.pseudo, text = text };
			p.userData["action"] = action;
			p.userData["friendUsid"] = from.usid;
			p.userData["friendPseudo"] = from.pseudo;
			p.userData["helpCallId"] = helpCallId.ToString();
			if (!pushes.ContainsKey(token)) pushes[token] = new List<Push>();
			pushes[token].Add(p);
		}

		JObject CallForHelp(Account me, string message)
		{
			HelpCall h = new HelpCall { id = ++lastHelpCallId, usid = me.usid, message = message, time = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
			helpCalls.Add(h);
			foreach (string usid in me.friends) SendPush(usid, me, "HELP_CALL_FROM_FRIEND", h.id, message.Length > 0 ? message : "needs your help");
			return Ok(new JObject { ["helpCallId"] = h.id, ["friends"] = me.friends.Count });
		}

		JObject SendMessage(Account me, Account other, string helpCallIdText, string message)
		{
			if (!me.friends.Contains(other.usid)) return Error(NOT_FRIENDS, "NOT FRIENDS");
			if (message.Length == 0) return Error(EMPTY_MESSAGE, "EMPTY MESSAGE");
			// A message may answer one of the friend's help calls (help_call_id), or none (-1 / absent).
			int helpCallId;
			if (!int.TryParse(helpCallIdText, out helpCallId)) helpCallId = -1;
			if (helpCallId != -1 && !helpCalls.Exists(h => h.id == helpCallId && h.usid == other.usid))
				return Error(INCORRECT_HELP_CALL, "INCORRECT HELP CALL");
			JObject m = new JObject
			{
				["messageId"] = ++lastMessageId,
				["usid"] = me.usid,
				["pseudo"] = me.pseudo,
				["helpCallId"] = helpCallId,
				["message"] = message,
				["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
			};
			other.messages.Add(m);
			SendPush(other.usid, me, "FRIEND_MESSAGE", helpCallId, message);
			return Ok(new JObject { ["messageId"] = m["messageId"] });
		}
	}
}
