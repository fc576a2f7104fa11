/*
 * Runs the home flow: it decides between first-time registration, auto-login from a stored login
 * cookie, or the login screen, then loads the player's data and shows the title screen. Initialize
 * picks the branch. A cookie with a user id goes through HandleCookie's online login, and no
 * cookie deletes the save and shows the login UI. A successful cookie or form login stores a
 * LoginResponse in a shared field, which PreHomeDataLoad reads before DoHome. The play click runs
 * StartGame, which may queue welcome or B2B popups before StartGamePart2 chooses the counter
 * cinematic or navigation.
 */
using UnityEngine;
using System;
using System.IO;
using HedgehogTeam.EasyTouch;

namespace Drarelin
{
	public class StateHome : GameState
	{
		protected UIHome 			homeUI;
		protected UILogin 			loginUI;
		protected OnlineService 	onlineService;
		protected PlayerProfileService  playerProfileService;

		/// <summary>
		/// Set when Initialize finds a cookie file holding a user id, and cleared when the server
		/// rejects that cookie; OnConnectButton reads it.
		/// </summary>
		bool hasCookie = false;
		/// <summary>
		/// Filled by a successful cookie login or login form, then read by PreHomeDataLoad; it
		/// stays null on the first-registration path and on the offline fallback in HandleCookie.
		/// </summary>
		LoginResponse loginResponse;

		public StateHome() : base()
		{

		}

		public override void Initialize()
		{
			base.Initialize();

			game.uiManager.FlashWhite();

			onlineService = game.services.GetService<OnlineService>(true);
			playerProfileService = game.playerProfileService;

			game.audioManager.PlaySound ( SoundName.MENU_THEME , SoundPlayType.STOP_ALL_PREVIOUS_IN_GROUP );

			// A freshly registered player skips login. Sleep times are reset and only the
			// scheduler state is saved, coins are zeroed, and minute ticks are blocked until
			// StartGamePart2 unblocks them. DoHome runs once game data has synced, without
			// PreHomeDataLoad.
			if ( game.firstTimeRegistration )
			{
				game.services.ResetSleepTimes();
				game.services.SaveServiceStates(new ServiceNames[]{ ServiceNames.Scheduler });

				CoinService coinService = game.services.GetService<CoinService>(true);
				coinService.COINS = 0;

				game.scheduleService.blockMinutePassed = true;
				game.gameDataManager.SyncGameData(DoHome, null);
				return;
			}

			// A cookie counts only if the file loads and its user id is non-empty; if either check
			// fails, NoCookie runs.
			bool wasFound = game.loginCookie.LoadFromFile();
			bool hasUserId = !string.IsNullOrEmpty(game.loginCookie.lastUserID);

			// The version check runs as a coroutine alongside the login below rather than before
			// it.
			StartCoroutine(game.CheckVersion());

            if (wasFound && hasUserId)
			{

                hasCookie = true;
				HandleCookie();
			}
			else
			{
				NoCookie();
			}
		}

		/// <summary>
		/// Reads usid and username from the current save via QuickValueTest and returns true only
		/// when both are non-empty, logging the values otherwise.
		/// </summary>
		private bool isSaveSafe()
		{
			string usid = game.save.QuickValueTest("usid");
			string username = game.save.QuickValueTest("username");

			bool isSafe = !string.IsNullOrEmpty(usid) && !string.IsNullOrEmpty(username);
			if ( !isSafe )
			{
				UnityEngine.Debug.LogError("isSaveSafe() test couldn't find usid or username " + usid + " " + username);
			}

			return isSafe;
		}

		/// <summary>
		/// Points the save at the cookie user's file and logs in online with that id.
		/// USID_INCORRECT clears the cookie and shows login. INCORRECT_LICENCE does the same and
		/// also queues a popup. Any other answer is deserialised and enters home. On request
		/// failure, home is still entered from local data when the cookie id equals the save's
		/// usid; otherwise the login screen and a network popup appear.
		/// </summary>
		private void HandleCookie()
		{
			game.save.SwapFileTo(game.loginCookie.lastUserID);

			// ensure the swap to extracted USID was good first
			if ( !isSaveSafe() )
			{
				// The swapped file lacks usid or username, so it is marked overwritable; the login
				// attempt continues either way.
				game.save.MarkAsOverwritable();
			}

			game.onlineService.LoginWith(game.loginCookie.lastUserID, delegate(Response resp)
			{
                if ( resp.information == ResponseErrors.USID_INCORRECT )
				{
					UnityEngine.Debug.LogWarning("[OnlineService] error USID_INCORRECT : " + Newtonsoft.Json.JsonConvert.SerializeObject(resp));
					game.loginCookie.Clear();
					// Writing the cleared cookie means the next launch loads the cleared values
					// instead of the rejected id.
					game.loginCookie.WriteToFile(true);
					hasCookie = false;

					ShowLoginScreen();
				}
				else if ( resp.information == ResponseErrors.INCORRECT_LICENCE )
				{
					//popup prevent incorrect licence !!!
					UIPopupData licencePopup = new UIPopupData();
					licencePopup.title = LangStringExtensions.Translate("b2b_end_licence_title");
					licencePopup.message = LangStringExtensions.Translate("b2b_end_licence_message");
					licencePopup.btn1Label = LangStringExtensions.Translate("b2b_end_licence_bt1_label");
					licencePopup.btn1Action = delegate(UIPopupData pd)
					{
						int linkIndex = 0;
						// Index 0 takes the first download link of the version info for this game
						// type.
						UnityEngine.Debug.Log("[Link] : " + game.versionsInfo.getVersionInfo(GameType.DRARELIN).downloadButtonLink[linkIndex].value);
						Application.OpenURL(game.versionsInfo.getVersionInfo(GameType.DRARELIN).downloadButtonLink[linkIndex].value);
					};
					game.uiManager.popupManager.EnqueuePopup(licencePopup);
					game.loginCookie.Clear();
					game.loginCookie.WriteToFile(true);
					hasCookie = false;
					ShowLoginScreen();
				}
				else
				{
					loginResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginResponse>(resp.answer);
					OnCookieLogin();
				}
			}, 
			delegate(Response errResp)
			{
				// Offline fallback: a matching save usid lets the player in with loginResponse
				// left as it was, so PreHomeDataLoad keeps the cookie's id.
				if ( game.loginCookie.lastUserID == game.save.QuickValueTest("usid") )
				{
					UnityEngine.Debug.LogWarning("[OnlineService] cookie usid == save usid  isConnected? : " + onlineService.isConnected);
					OnCookieLogin();
				}
				else
				{
					UnityEngine.Debug.LogWarning("[OnlineService] isConnected? : " + onlineService.isConnected);
					UnityEngine.Debug.LogWarning("[OnlineService] error : " + Newtonsoft.Json.JsonConvert.SerializeObject(errResp));

					ShowLoginScreen();
					game.onlineService.DoNetworkUnavailablePopup();
				}
			});
		}

		private void NoCookie()
		{
			// The current save file is deleted before a login, so a new login does not start from
			// a stale save.
			game.save.DeleteFile();
			ShowLoginScreen();
		}

		private void OnCookieLogin()
		{
			UnityEngine.Debug.Log("[ON COOKIE LOGIN]");
			PreHomeDataLoad();
			DoHome();
		}

		private void ShowLoginScreen()
		{
			// Clearing the flag here means DoHome later shows the title screen instead of
			// auto-playing.
			game.firstTimeRegistration = false;

			game.uiManager.setState( UIState.Login );
			// The cast assumes the Login UI state's handler is a UILogin; the two callbacks are
			// wired right after.
			loginUI = game.uiManager.getCurrentUIHandler() as UILogin;

			loginUI.onConnectSucessReponse = OnLoginUISuccess;
			loginUI.ShowConnectOptions();

			loginUI.onConnectButton = OnConnectButton;
		}

		// ----------- LOGIN UI CALLBACKS
		private bool OnConnectButton()
		{
			// Returns true only when no cookie was found; with a cookie every path returns false,
			// whether or not the typed username equals the cookie's last user name.
			if (hasCookie)
			{
				if ( loginUI.username.GetValue() == game.loginCookie.lastUserName )
				{
					return false;
				}
			}
			else
			{
				return true;
			}
			return false;
		}

        private void WRONG_GAME_TYPE()
        {
            Debug.LogWarning("[StateHome] trying to log in to wrong game type. current game type :" + game.gameSettings.gameType );
        }

		private void OnLoginUISuccess(Response ans)
		{
			try
			{
				// An answer that fails to deserialise just resets the form and leaves the state
				// waiting for another attempt.
				loginResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<LoginResponse>(ans.answer);
			}
			catch(Exception)
			{
				loginUI.ResetForm();
				return;
			}

            // leave if you are not trying to log in with correct game_type 
            if (loginResponse.game_type != (int)game.gameSettings.gameType )
			{
				// A mismatched game_type passes only for the B2B build with a non-zero company_FK.
				// For example, a mismatch with company_FK 0 marks the username field with "wrong
				// game type" and stops.
				if(loginResponse.company_FK == 0 || game.gameSettings.gameType != GameType.DRARELIN_B2B )
				{
				loginUI.ResetForm();
				loginUI.username.SetError("wrong game type");
                WRONG_GAME_TYPE();
                return;
				}
			}

			//This alows us to send people to enter back their personnal information

			if (game.gameSettings.gameType == GameType.DRARELIN_B2B && string.IsNullOrEmpty(loginResponse.progression) )
			{
				// A B2B account with no progression gets its profile filled from the response and
				// the UI switches to signup, without loading home.
				playerProfileService.profileData.FromLoginResponse(loginResponse);
				loginUI.OnSignupOption();

				return;
			}

			PreHomeDataLoad();
			DoHome();
		}

		// ----------- -----------

		public void PreHomeDataLoad()
		{

			// A fresh login response overrides the cookie's name and id before the swap, so the
			// swap targets the logged-in user's file.
			if ( loginResponse != null )
			{
				game.loginCookie.lastUserName = loginResponse.username;
				game.loginCookie.lastUserID		= loginResponse.usid;
			}

			game.save.SwapFileTo( game.loginCookie.lastUserID );
			if ( string.IsNullOrEmpty( game.loginCookie.lastUserID) )
			{
				// An empty user id aborts with an exception, since every later load reads the
				// per-user save.
				throw new System.Exception("login cookie last user id is empty or null. game will fail.");
			}

			if ( loginResponse != null )
			{
				// Server progression replaces the local save only after the cookie was written; a
				// failed write logs and keeps the local save.
				bool isOk = game.loginCookie.WriteToFile(true);
				if ( isOk ) 
				{
					game.save.FromOnlineString( loginResponse.progression,false );
				}
				else
				{
					UnityEngine.Debug.LogError("FAILED WRITING COOKIE.");
				}
			}

			GameDataManager.instance.START();
			game.playerProfileService.LoadSavedData();

			// Order matters: game data, saved profile, service states and activities load first,
			// then the login response is applied over the profile.
			game.services.LoadServiceStates();
			game.LoadActivitiesData();

			// LOAD RESPONSE DATA
			game.playerProfileService.profileData.FromLoginResponse( loginResponse );

			if ( loginResponse != null ) onlineService.isConnected = true;

			// A language chosen in StateLangSelect is applied once and its label cleared; the
			// country stays set, so it is applied again on later calls.
			if ( !string.IsNullOrEmpty(StateLangSelect.langLabel) )
			{
				LangService.instance.SetCurrentLanguageByLabel(StateLangSelect.langLabel);
				StateLangSelect.langLabel = string.Empty;
			}
			if ( StateLangSelect.country > -1 )
			{
				LangService.instance.SetCurrentCountry( StateLangSelect.country );
			}
			// A creation_time of -1 or less leaves the start date alone; otherwise the Unix
			// timestamp becomes a UTC date and the save is marked dirty.
			if ( loginResponse != null && loginResponse.creation_time > -1 )
			{
				game.playerProfileService.profileData.startSevrageDate =  DateUtils.FromTimestampToDateTimeUTC(loginResponse.creation_time);
				game.SetSaveDirty(false);
			}


			LangService.instance.UpdateDictionaries();
			LangService.instance.BroadCastLanguageLoad();
		}

		public void DoHome()
		{
			// hedgehopg view
			Island.instance.SetIslandToCurrentProgress();
			Island.instance.counter.UpdateTime();

			// Once the island shows current progress, the profile is marked ready and the loading
			// screen is removed. First registration simulates a play click; otherwise the title
			// screen opens with OnPlayClick subscribed, and Destroy unsubscribes it.
			game.ProfileReady();
			game.uiManager.KillScreen();

			if ( game.firstTimeRegistration )
			{
				OnPlayClick("play");
			}
			else
			{
				game.uiManager.setState(UIState.Title);
				homeUI = game.uiManager.getCurrentUIHandler() as UIHome;
				homeUI.onButtonClick += OnPlayClick;
			}

		}


		public void ForceActivityZoom( ActivityName activity )
		{
			// Looks up the activity's POV and switches straight to StateActivity with it.
			POVCollectionItem povItem = game.povs.GetByActivity(activity);
			UnityEngine.Debug.Log("ForceActivityZoom " + povItem + " " + activity );
			game.SwitchToState<StateActivity>( povItem, true ); // skip until pins
		}

		public void StartGame()
		{
			// Saves before any popup or state switch so first-registration progress is written.
			game.ForceSave(); // never putted save elswhere in first time registration
			game.DispatchGameLoaded();

			// First registration shows the B2B company popup or the regular start popup; both
			// continue through PostWelcomePopup to StartGamePart2.
			if ( game.firstTimeRegistration )
			{
                if( game.gameSettings.gameType == GameType.DRARELIN_B2B )
				{
					StartCoroutine( loadB2BPopUp() );
				}

                else
				{
					game.specialPopups.TriggerGameStartPopup(PostWelcomePopup);
				}
			}
			else
			{
				// the unseen stories of the activities already unlocked wait behind the bubble again
				game.scenario.ParseConversations();
				StartGamePart2();
			}
		}

        /// <summary>
        /// Builds the company popup from profile data. When a logo name is set, it downloads the
        /// logo from the server's company media path. A successful download becomes a sprite over
        /// the whole texture with a bottom-left pivot. A failed download leaves the popup without
        /// an image, and no logo name switches the popup type to None. The popup is then queued and
        /// the regular start popup follows.
        /// </summary>
        private System.Collections.IEnumerator loadB2BPopUp()
        {
			UIPopupData popUp = new UIPopupData();
			popUp.type = PopupType.Conseil;
			popUp.isB2B = true;
			popUp.title = game.playerProfileService.profileData.company_name;
			popUp.message = game.playerProfileService.profileData.company_presentation;
			popUp.btn1Label = "CONTINUER";

			if (game.playerProfileService.profileData.company_logoUrl != string.Empty)
			{

				string url = game.gameSettings.server + "medias/companies/" + game.playerProfileService.profileData.company_logoUrl;
				WWW www = new WWW(url);
				yield return www;
				if (string.IsNullOrEmpty(www.error))
				{
					popUp.topImage = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
				}
				www.Dispose();
			}
			else
			{
				popUp.type = PopupType.None;
			}

			game.uiManager.popupManager.EnqueuePopup(popUp);
			game.firstTimeRegistrationB2B = true;
			game.specialPopups.TriggerGameStartPopup(PostWelcomePopup);


        }

        /// <summary>
        /// Stops capturing start notifications, runs the social push at start, then clears all
        /// notifications, in that order.
        /// </summary>
        private void NOTIFICATION_START_ROUTINE()
		{
			NotificationController.instance.StopCapturingStartNotifications();
			game.social.DoPushNotificationsAtStart();
			NotificationController.instance.ClearAll();
		}


		private void PostWelcomePopup(UIPopupData pd)
		{
			// Conversations are parsed before the start scenario so it can use them;
			// StartGamePart2 runs when the scenario ends.
			game.scenario.ParseConversations();
			game.scenario.TriggerStartScenario(StartGamePart2);

		}


		private void StartGamePart2()
		{
			NOTIFICATION_START_ROUTINE();
			GameController.instance.uiManager.setState(UIState.Menu);

			// Ends first-registration mode and unblocks minute ticks blocked in Initialize.
			game.firstTimeRegistration = false;
			game.scheduleService.blockMinutePassed = false;

			Island.instance.SetIslandToCurrentProgress();

			// Subscribed before the switch so OnGameStart sees the StateNavigate creation, even
			// when the cinematic comes first.
			game.onStateCreate += OnGameStart;

			double lastLaunchVirtualDaysPassed = game.playerProfileService.profileData.launchVirtualDaysPassed;

			// Both day counts are floored before comparing. For example, a last launch at 3.7
			// against a current 4.1 gives 3 vs 4, so the cinematic runs with 3. Values of 4.2 and
			// 4.9 both give 4, so navigation opens directly.
			int previousTotalLaunchDaysPassed = Mathf.FloorToInt((float)lastLaunchVirtualDaysPassed);
			int currentTotalDaysPassed = Mathf.FloorToInt((float)game.scheduleService.GetVirtualDaysPassed(true));

			UnityEngine.Debug.Log("[StateHome] last app start total days : " + previousTotalLaunchDaysPassed + " vs. current total days : " + currentTotalDaysPassed);

			if ( currentTotalDaysPassed != previousTotalLaunchDaysPassed ) // new day since last launch
			{
				game.SwitchToState<StateCounterCinematic>( previousTotalLaunchDaysPassed );
			}
			else
			{
				game.SwitchToState<StateNavigate>();
			}
		}


		private void OnGameStart( GameState gameState, Type stateType )
		{
			// Reacts only when StateNavigate is created, then unsubscribes, so the game-start
			// dispatch and analytics fire once per StartGamePart2.
			if ( stateType == typeof(StateNavigate) )
			{
				game.DispatchGameStart();

				game.onStateCreate -= OnGameStart;

				game.analytics.SendPlayerStart();

				// great time to collate rewards
				game.scheduleService.OnMinutePassed(0);
				System.GC.Collect();
			}

		}

		public void OnPlayClick(string buttonName)
		{
			// Any button name other than "play" is ignored.
			if ( buttonName == "play" )
			{
				System.GC.Collect();
				StartGame();
			}

		}

		// -------------------
		public override void Destroy()
		{
			if ( homeUI != null )
			{
				// Unhooks the title handler and destroys the login UI object before base cleanup.
				homeUI.onButtonClick -= OnPlayClick;
			}

			if (loginUI != null)
				GameObject.Destroy(loginUI.gameObject);

			base.Destroy();
		}
	}
}
