/*
 * Boot state: it shows the splash screen with a loading text and starts the game-data sync,
 * guarded by a 20-second real-time timeout. Either the sync callback or the timeout reaches
 * PostGameDataSync. That method stops the timeout, refreshes dictionaries, hides the splash,
 * starts notifications, and moves to language selection or home based on the "langrequested"
 * preference.
 */
using UnityEngine;
using System.Collections;

namespace Drarelin
{
	public class StateInit : GameState
	{
		string langSelectedKey = "_langSelected";
		bool langSelected = false;

		/// <summary>
		/// Stays -1 until Initialize records the real time at which the sync started.
		/// </summary>
		float gameDataSyncStartTime = -1;
		IEnumerator TimeoutRef = null;
        public StateInit() : base()
		{
		}

		public override void Initialize()
		{
			base.Initialize();

			game.uiManager.splashscreen.Show();
            game.uiManager.splashscreen.text.text = LangStringExtensions.Translate("Chargement");

			game.uiManager.whiteout.alpha = 1f;

            int langSelectedParam = PlayerPrefs.GetInt(game.gameSettings.gameType.ToString() + langSelectedKey, 0);
            langSelected = (langSelectedParam == 1);
            GameDataManager.instance.SyncGameData(SyncDoneCallback, GameDataSyncProgress);
			gameDataSyncStartTime = Time.realtimeSinceStartup;

			// The coroutine is kept so PostGameDataSync can stop it once the sync ends.
			StartCoroutine( TimeoutRef = Timeout() );

			ScenarioBubble.instance.SetEnabled(false);
			AudioManager.Instance.SetEnvMute(true);
		}

		private IEnumerator Timeout()
		{
			bool waiting = true;

			while( waiting )
			{
				float elapsedTime =  Time.realtimeSinceStartup - gameDataSyncStartTime;

				// Past 20 real seconds the sync is stopped, and ForceSyncDone dispatches the
				// loaded event itself before continuing.
				if ( elapsedTime > 20 ) // at 20 sec, bail on wait
				{
					Debug.Log("GameData sync timeout (elapsed : " + elapsedTime + "s ) " );
					GameDataManager.instance.StopSyncGameData();
					ForceSyncDone();
				}

				yield return null;
			}
		}

		private void GameDataSyncProgress(float progress)
		{
		}


		private void ForceSyncDone()
		{
			GameDataManager.instance.DispatchGameDataLoaded();
			PostGameDataSync();
		}

		private void SyncDoneCallback()
		{
			PostGameDataSync();
		}

		private void PostGameDataSync()
		{

			if ( TimeoutRef != null )
			{
				StopCoroutine(TimeoutRef );
			}
			LangService langService = game.services.GetService<LangService>(true);
			langService.UpdateDictionaries();
			game.uiManager.splashscreen.Hide();

			NotificationController.instance.Initialize();

			// "langrequested" is set to 1 by StateLangSelect after a choice; a value of 1 goes
			// straight to home.
			bool langSelected = (PlayerPrefs.GetInt("langrequested", 0) == 1);
			if( !langSelected )
				game.SwitchToState<StateLangSelect>();
			else
				game.SwitchToState<StateHome>();
		}


		// -------------------
		public override void Destroy()
		{
			base.Destroy();
		}
	}
}
