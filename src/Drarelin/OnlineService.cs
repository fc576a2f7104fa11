using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Calls to the back office (game settings' server, routes of DataBaseWeblink). Every reply is
	/// a Response; isConnected tells whether the last call reached the server (and, for a
	/// registration, whether it was accepted).
	/// </summary>
	public class OnlineService : Service
	{
		public bool isConnected;

		public OnlineService(ServiceManager serviceManager) : base(serviceManager)
		{
			name = ServiceNames.OnlineService;
		}

		public override void Initialize()
		{
			name = ServiceNames.OnlineService;
			base.Initialize();
			if (game != null && game.gameSettings != null && !string.IsNullOrEmpty(game.gameSettings.server))
				DataBaseWeblink.defaultDomain = game.gameSettings.server;
		}

		bool IsB2B
		{
			get { return game.gameSettings.gameType == GameType.DRARELIN_B2B; }
		}

		/// <summary>
		/// Sends the request; onResponse gets the server's Response, onError a failed Response
		/// (information = the error) when the server can't be reached or its reply can't be read.
		/// </summary>
		IEnumerator Request(string url, WWWForm form, Action<Response> onResponse, Action<Response> onError)
		{
			WWW www = form == null ? new WWW(url) : new WWW(url, form);
			yield return www;

			Response response = null;
			string error = www.error;
			if (string.IsNullOrEmpty(error))
			{
				try
				{
					response = JsonConvert.DeserializeObject<Response>(www.text);
				}
				catch (Exception e)
				{
					error = "unreadable reply: " + e.Message;
				}
				if (response == null && string.IsNullOrEmpty(error))
					error = "empty reply";
			}

			if (response == null)
			{
				isConnected = false;
				Debug.LogWarning("[OnlineService] " + url + " failed: " + error);
				if (onError != null) onError(new Response() { success = false, information = error, answer = www.text });
				yield break;
			}

			isConnected = true;
			if (onResponse != null) onResponse(response);
		}

		/// <summary>
		/// Asks the server for its time to see whether it can be reached. Unless forced, a service
		/// already connected answers true at once.
		/// </summary>
		public void NetworkAvailabilityCheck(Action<bool> onResult, bool force = false)
		{
			if (!force && isConnected)
			{
				if (onResult != null) onResult(true);
				return;
			}
			StartCoroutine(Request(DataBaseWeblink.returnValue(WWWAPIUser.getTime, true), null,
				delegate (Response r) { if (onResult != null) onResult(true); },
				delegate (Response r) { if (onResult != null) onResult(false); }));
		}

		/// <summary>
		/// Logs in again with a saved player id (the login cookie). onResponse gets the server's
		/// answer, errors included (USID_INCORRECT, INCORRECT_LICENCE); onError a network failure.
		/// </summary>
		public void LoginWith(string usid, Action<Response> onResponse, Action<Response> onError)
		{
			WWWForm form = new WWWForm();
			form.AddField("usid", usid ?? string.Empty);
			string url = DataBaseWeblink.returnValue(IsB2B ? WWWAPIUser.autologinB2B : WWWAPIUser.autologin, true);
			StartCoroutine(Request(url, form, onResponse, onError));
		}

		/// <summary>
		/// Logs in with a user name and password; the answer of a success is a LoginResponse.
		/// </summary>
		public void Login(string username, string password, Action<Response> onResponse, Action<Response> onError)
		{
			WWWForm form = new WWWForm();
			form.AddField("username", username ?? string.Empty);
			form.AddField("pass", password ?? string.Empty);
			string url = DataBaseWeblink.returnValue(IsB2B ? WWWAPIUser.loginB2B : WWWAPIUser.login, true);
			StartCoroutine(Request(url, form, onResponse, onError));
		}

		/// <summary>
		/// Creates the account. On success the profile gets the new player id (usid) and
		/// isConnected is true; a refusal or a network failure leaves isConnected false. onResponse
		/// is called in every case.
		/// </summary>
		public void RegisterNewUser(string username, string pseudo, string password, string fbId, string mail,
			int birthdate, int gender, GameType gameType, string surveyOne, int surveyTwo, string progression,
			Action<Response> onResponse)
		{
			WWWForm form = new WWWForm();
			form.AddField("username", username ?? string.Empty);
			form.AddField("pseudo", pseudo ?? string.Empty);
			form.AddField("pass", password ?? string.Empty);
			form.AddField("fbid", string.IsNullOrEmpty(fbId) ? "-1" : fbId);
			form.AddField("mail", mail ?? string.Empty);
			form.AddField("birthdate", birthdate);
			form.AddField("gender", gender);
			form.AddField("game_type", (int)gameType);
			form.AddField("game_mode", 0);
			form.AddField("survey_one", surveyOne ?? "{}");
			form.AddField("survey_two", surveyTwo);
			form.AddField("progression", progression ?? "{}");

			Action<Response> onReply = delegate (Response r)
			{
				RegisterResponse registered = null;
				if (r.success && !string.IsNullOrEmpty(r.answer))
				{
					try
					{
						registered = JsonConvert.DeserializeObject<RegisterResponse>(r.answer);
					}
					catch (Exception e)
					{
						Debug.LogWarning("[OnlineService] unreadable register answer: " + e.Message);
					}
				}
				if (registered != null && !string.IsNullOrEmpty(registered.usid))
				{
					game.playerProfileService.profileData.usid = registered.usid;
					game.playerProfileService.profileData.friendlyCode = registered.friendly_code;
					isConnected = true;
				}
				else
				{
					Debug.LogWarning("[OnlineService] registration refused: " + r.information);
					isConnected = false;
				}
				if (onResponse != null) onResponse(r);
			};

			StartCoroutine(Request(DataBaseWeblink.returnValue(WWWAPIUser.createPlayer, true), form, onReply, onResponse));
		}

		/// <summary>
		/// Keeps the player's progression (the save's online form) on the back office; a failure
		/// is only logged, the local save staying the truth.
		/// </summary>
		public void SetProgression(string usid, string progression)
		{
			WWWForm form = new WWWForm();
			form.AddField("usid", usid);
			form.AddField("progression", progression);
			StartCoroutine(Request(DataBaseWeblink.returnValue(WWWAPIUser.setProgression, true), form, null, null));
		}

		public void DoNetworkUnavailablePopup()
		{
			UIPopupData popup = new UIPopupData();
			popup.title = "pop.network.title".Translate();
			popup.message = "pop.network.message".Translate();
			popup.btn1Label = "pop.network.btn".Translate();
			game.uiManager.popupManager.EnqueuePopup(popup);
		}
	}
}
