// Stands in for the game's server: answers the routes of DataBaseWeblink on http://127.0.0.1:PORT/, state in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackOffice
{
	/// <summary>
	/// Serves the game's HTTP routes from memory on a loopback HttpListener, and tries up to eleven
	/// free ports when none is given and a bind fails. Each request runs on its own task. Query
	/// fields are read first and posted form fields overwrite them, then Route runs under one lock
	/// that serializes access to the accounts, friends and demo users. Replies use the
	/// success/information/answer JSON envelope: an unknown route or a missing data file gives 404,
	/// and a thrown exception gives 500 with its message. Routes past the open ones need a usid
	/// that names an account, but registerPushToken looks the account up from playerUsid instead.
	/// </summary>
	public sealed class BackOfficeServer : IDisposable
	{
		// ResponseErrors texts, as the game matches them.
		const string ACCOUNT_INCORRECT = "INCORRECT ACCOUNT", INCORRECT_LICENCE = "INCORRECT LICENCE",
			PASSWORD_INCORRECT = "INCORRECT PASSWORD", USID_INCORRECT = "INCORRECT USID", WRONG_PASSWORD = "WRONG PASSWORD FOR THIS ACCOUNT";

		readonly HttpListener listener;
		readonly object gate = new object();
		readonly Accounts accounts = new Accounts();
		readonly Friends friends;
		readonly Dictionary<string, JObject> demoUsers = new Dictionary<string, JObject>();

		/// <summary>"http://127.0.0.1:PORT/", what the game's settings.server points at.</summary>
		public string Url { get; private set; }
		/// <summary>Where the game's data files were copied (gamedata/scheduler/..., gamedata/lang/...).</summary>
		public string DataFolder = Path.Combine(AppContext.BaseDirectory, "gamedata");
		/// <summary>Gets one line per request when set.</summary>
		public Action<string> Log;

		/// <param name="port">0 picks a free loopback port.</param>
		public BackOfficeServer(int port = 0)
		{
			friends = new Friends(accounts);
			for (int attempt = 0; ; attempt++)
			{
				int p = port != 0 ? port : FreePort();
				HttpListener l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + "/");
				try
				{
					l.Start();
					listener = l;
					Url = "http://127.0.0.1:" + p + "/";
					break;
				}
				catch (HttpListenerException) when (port == 0 && attempt < 10)
				{
					l.Close(); // the free port was taken meanwhile: another one
				}
			}
			Task.Run(Serve);
		}

		static int FreePort()
		{
			TcpListener t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int p = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			return p;
		}

		public void Dispose()
		{
			try { listener.Close(); } catch (ObjectDisposedException) { }
		}

		async Task Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync().ConfigureAwait(false); }
				catch (Exception) { return; } // closed
				_ = Task.Run(() => Answer(context));
			}
		}

		void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string route = request.Url.AbsolutePath.Trim('/');
			int status = 200;
			string reply;
			try
			{
				Dictionary<string, string> form = ReadFields(request);
				lock (gate) reply = Route(route, form);
				if (reply == null) { status = 404; reply = "not found"; }
			}
			catch (Exception e)
			{
				status = 500;
				reply = e.Message;
			}
			if (Log != null) Log(request.HttpMethod + " /" + route + " -> " + status + " " + (reply.Length > 200 ? reply.Substring(0, 200) + "..." : reply));
			try
			{
				byte[] bytes = Encoding.UTF8.GetBytes(reply);
				context.Response.StatusCode = status;
				context.Response.ContentType = reply.StartsWith("{") ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
			catch (Exception) { } // the client went away
		}

		/// <summary>The query's fields (nocache...), then the posted form's (x-www-form-urlencoded).</summary>
		static Dictionary<string, string> ReadFields(HttpListenerRequest request)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			Parse(request.Url.Query.TrimStart('?'), fields);
			if (request.HasEntityBody)
				using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
					Parse(reader.ReadToEnd(), fields);
			return fields;
		}

		static void Parse(string text, Dictionary<string, string> fields)
		{
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
				fields[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
		}

		// ---------- routing

		/// <summary>The reply's text, null for an unknown route or a missing data file (404).</summary>
		string Route(string route, Dictionary<string, string> form)
		{
			if (route.StartsWith("data/getData/")) return GameData(route.Substring("data/getData/".Length), false);
			if (route.StartsWith("data/getDataTimestamp/")) return GameData(route.Substring("data/getDataTimestamp/".Length), true);
			if (route.StartsWith("friend/"))
			{
				JObject social = friends.Handle(route, form);
				return social == null ? null : social.ToString(Formatting.None);
			}
			switch (route)
			{
				case "localization/getLocalizationData":
					string path = Path.Combine(DataFolder, "lang", "localization.json");
					return File.Exists(path) ? File.ReadAllText(path) : null;
				case "versionsInfo.json":
					string versions = Path.Combine(DataFolder, "versionsInfo.json");
					return File.Exists(versions) ? File.ReadAllText(versions) : null;
				case "player/get_time":
					return Ok(DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture));
				// Licences stay in force: no key, setting or account passes the B2B log-ins.
				case "player/loginB2B":
				case "player/autologinB2B":
					return Fail(INCORRECT_LICENCE);
				case "player/create_account":
				case "user/create_account":
					return Register(form);
				case "player/test_inscription_value":
					return TestValues(form);
				case "player/login":
					return Login(form);
				case "player/autologin":
					Account cookie = accounts.ByUsid(Field(form, "usid"));
					return cookie == null ? Fail(USID_INCORRECT) : Ok(Accounts.LoginAnswer(cookie).ToString(Formatting.None));
				case "player/facebook_login":
					Account fb = Field(form, "fbToken").Length == 0 || Field(form, "fbID") == "-1" ? null : accounts.ByValue("fbid", Field(form, "fbID"));
					return fb == null ? Fail(ACCOUNT_INCORRECT) : Ok(Accounts.LoginAnswer(fb).ToString(Formatting.None));
				case "player/forgotten_password":
				case "player/reset_password":
					return ResetPassword(form);
				case "user/create_demo_account":
					return DemoUser(form);
				// The push provider's stand-in: a device takes the pushes queued for its token.
				case "push/take":
					return JArray.FromObject(friends.TakePushes(Field(form, "pushToken"))).ToString(Formatting.None);
			}

			Account a;
			string error = Authenticate(form, out a);
			switch (route)
			{
				case "player/get_progression":
				case "player/set_progression":
				case "player/get_surveys":
				case "player/set_surveys":
				case "player/set_username":
				case "player/set_password":
				case "player/get_pseudo":
				case "player/set_pseudo":
				case "player/get_values":
				case "player/set_values":
				case "player/set_profil_from_app":
				case "player/deleteAccount":
				case "player/logout":
				case "event/create_event":
				case "impactmeasurement/addAnswer":
					if (error != null) return Fail(error);
					break;
				case "player/registerPushToken":
					a = accounts.ByUsid(Field(form, "playerUsid"));
					if (a == null) return Fail(USID_INCORRECT);
					break;
				default:
					return null;
			}

			switch (route)
			{
				case "player/get_progression":
					return Ok(a["progression"]);
				case "player/set_progression":
					return SetValues(a, form, "progression", "last_saved_time");
				case "player/get_surveys":
					return Ok(new JObject { ["survey_one"] = a["survey_one"], ["survey_two"] = Accounts.Value(a, "survey_two") }.ToString(Formatting.None));
				case "player/set_surveys":
					return SetValues(a, form, "survey_one", "survey_two");
				case "player/get_pseudo":
					return Ok(a.pseudo);
				case "player/set_username":
				case "player/set_password":
				case "player/set_pseudo":
					if (!Accounts.CheckPassword(a, Raw(form, "pass"))) return Fail(WRONG_PASSWORD);
					if (route == "player/set_password")
					{
						Accounts.SetPassword(a, Raw(form, "new_pass"));
						return Ok("");
					}
					string field = route == "player/set_username" ? "username" : "pseudo";
					return SetValue(a, field, Field(form, "new_" + field));
				case "player/get_values":
					// The fields asked for (sent with any value, "?" by the game), all when none is.
					JObject values = new JObject();
					foreach (string f in Accounts.Fields)
						if (form.ContainsKey(f) && f != "username" || !Accounts.Fields.Any(form.ContainsKey)) values[f] = Accounts.Value(a, f);
					return Ok(values.ToString(Formatting.None));
				case "player/set_values":
				case "player/set_profil_from_app":
					return SetValues(a, form, Accounts.Fields.Where(f => f != "username").ToArray());
				case "player/deleteAccount":
					accounts.Delete(a);
					return Ok("");
				case "player/logout":
					return Ok("");
				case "player/registerPushToken":
					a["push_id"] = Field(form, "pushToken");
					a["platform"] = Field(form, "platform");
					return Ok("");
				case "event/create_event":
					return Record(a.events, form, "category", "type", "integer_value", "float_value", "string_value", "timestamp");
				case "impactmeasurement/addAnswer":
					return Record(a.impactAnswers, form, "question_id", "answer", "timestamp");
			}
			return null;
		}

		static string Field(Dictionary<string, string> form, string name)
		{
			string v;
			return form.TryGetValue(name, out v) ? v.Trim() : "";
		}

		/// <summary>A field as posted (passwords are not trimmed).</summary>
		static string Raw(Dictionary<string, string> form, string name)
		{
			string v;
			return form.TryGetValue(name, out v) ? v : "";
		}

		static string Reply(bool success, string information, string answer)
		{
			return new JObject { ["success"] = success, ["information"] = information, ["answer"] = answer }.ToString(Formatting.None);
		}

		static string Ok(string answer) { return Reply(true, "", answer); }
		static string Fail(string information) { return Reply(false, information, ""); }

		/// <summary>The account of the posted usid; a username posted beside it must be its own.</summary>
		string Authenticate(Dictionary<string, string> form, out Account a)
		{
			a = accounts.ByUsid(Field(form, "usid"));
			if (a == null) return USID_INCORRECT;
			string username = Field(form, "username");
			if (username.Length > 0 && !string.Equals(username, a.username, StringComparison.OrdinalIgnoreCase)) { a = null; return ACCOUNT_INCORRECT; }
			return null;
		}

		/// <summary>data/getData/{appId} (baseGameData) and data/getDataTimestamp/{appId} (lastUpdateTimestamp), from the shipped DBuildLocalCache.</summary>
		string GameData(string appId, bool timestamp)
		{
			string gameType = appId == "1" ? "DRARELIN" : appId == "2" ? "DRARELIN_PARK" : null;
			string folder = gameType == null ? null : Path.Combine(DataFolder, "scheduler", gameType);
			if (folder == null || !Directory.Exists(folder)) return null;
			string file = Directory.GetFiles(folder, "NewDBuildLocalCache.*").Where(f => !f.EndsWith(".cs") && !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
			if (file == null) return null;
			JObject cache = JObject.Parse(File.ReadAllText(file));
			if (timestamp)
				return cache["lastUpdateTimestamp"] == null ? "-1" : ((long)cache["lastUpdateTimestamp"]).ToString(CultureInfo.InvariantCulture);
			JToken data = cache["baseGameData"];
			if (data == null) return null;
			return data.Type == JTokenType.String ? (string)data : data.ToString(Formatting.None);
		}

		string Register(Dictionary<string, string> form)
		{
			foreach (string f in new[] { "username", "pseudo", "mail" })
			{
				string error = accounts.Check(f, Field(form, f), null);
				if (error != null) return Fail(error);
			}
			Account a = accounts.Create(form);
			return Ok(new JObject { ["player_id"] = a.playerId, ["usid"] = a.usid, ["friendly_code"] = a["friendly_code"] }.ToString(Formatting.None));
		}

		/// <summary>Checks the posted username, pseudo, mail, birthdate as a registration would; the answer lists every refusal.</summary>
		string TestValues(Dictionary<string, string> form)
		{
			JArray errors = new JArray();
			foreach (string f in new[] { "username", "pseudo", "mail", "birthdate" })
			{
				if (!form.ContainsKey(f)) continue;
				string error = accounts.Check(f, Field(form, f), null);
				if (error != null) errors.Add(error);
			}
			return Reply(errors.Count == 0, errors.Count == 0 ? "" : (string)errors[0], errors.ToString(Formatting.None));
		}

		string Login(Dictionary<string, string> form)
		{
			Account a = accounts.ByValue("username", Field(form, "username"));
			if (a == null) return Fail(ACCOUNT_INCORRECT);
			if (!Accounts.CheckPassword(a, Raw(form, "pass"))) return Fail(PASSWORD_INCORRECT);
			return Ok(Accounts.LoginAnswer(a).ToString(Formatting.None));
		}

		/// <summary>
		/// username and/or mail name the account (both must match when both are sent). It gets a new
		/// password, which the answer carries since this stand-in has no mail to send it by.
		/// </summary>
		string ResetPassword(Dictionary<string, string> form)
		{
			string username = Field(form, "username"), mail = Field(form, "mail");
			Account a = username.Length > 0 ? accounts.ByValue("username", username) : accounts.ByValue("mail", mail);
			if (a == null) return Fail(ACCOUNT_INCORRECT);
			if (mail.Length > 0 && !string.Equals(mail, a["mail"], StringComparison.OrdinalIgnoreCase)) return Fail("INVALID EMAIL !");
			string newPass = Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(4)).ToLowerInvariant();
			Accounts.SetPassword(a, newPass);
			return Ok(newPass);
		}

		string SetValue(Account a, string field, string value)
		{
			string error = accounts.Check(field, value, a);
			if (error != null) return Fail(error);
			a[field] = value.Trim();
			return Ok("");
		}

		/// <summary>Sets the posted ones of these fields, after checking them all.</summary>
		string SetValues(Account a, Dictionary<string, string> form, params string[] fields)
		{
			string[] posted = fields.Where(form.ContainsKey).ToArray();
			foreach (string f in posted)
			{
				string error = accounts.Check(f, form[f], a);
				if (error != null) return Fail(error);
			}
			foreach (string f in posted) a[f] = f == "progression" || f == "survey_one" ? form[f] : form[f].Trim();
			return Ok("");
		}

		static string Record(List<JObject> list, Dictionary<string, string> form, params string[] fields)
		{
			JObject o = new JObject { ["id"] = list.Count + 1 };
			foreach (string f in fields) o[f] = Field(form, f);
			list.Add(o);
			return Ok(list.Count.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>user/create_demo_account: a demo user by its device uuid (sent again, it is updated).</summary>
		string DemoUser(Dictionary<string, string> form)
		{
			string uuid = Field(form, "uuid");
			if (uuid.Length == 0) return Fail("INVALID UUID");
			JObject demo;
			if (!demoUsers.TryGetValue(uuid, out demo)) demoUsers[uuid] = demo = new JObject { ["id"] = demoUsers.Count + 1 };
			foreach (string f in new[] { "uuid", "device", "fb", "fbdata", "created", "connected" })
				if (form.ContainsKey(f)) demo[f] = form[f];
			return Ok(demo.ToString(Formatting.None));
		}
	}
}
