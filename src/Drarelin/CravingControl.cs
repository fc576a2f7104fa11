using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The menu's big craving button (game.cravingControl). Idle, a press starts a craving: a
	/// timer of cravingDuration seconds the player holds out through (a success when it ends).
	/// Pressed again during the craving, the player has smoked: the relapse popups and
	/// questionnaire of CravingBase run, then the abstinence counter is set back, by the minor
	/// penalty when the first popup (a slip) was confirmed, by the full one after the second.
	/// </summary>
	public class CravingControl : CravingBase
	{
		public float cravingDuration = 300f;

		/// <summary>Dispatched when the state changes (GetState).</summary>
		public SignalDispatcher OnCraquageStateChange = new SignalDispatcher();
		/// <summary>Dispatched each frame of a craving (GetNormalizedTimer).</summary>
		public SignalDispatcher OnCraquageTimer = new SignalDispatcher();

		CravingState state = CravingState.IDLE;
		float cravingStartTime;
		bool allege;

		public CravingState GetState()
		{
			return state;
		}

		/// <summary>Part of the craving elapsed, 0 to 1 (0 when not craving).</summary>
		public double GetNormalizedTimer()
		{
			if (state != CravingState.CRAVING || cravingDuration <= 0) return 0;
			return Mathf.Clamp01((Time.realtimeSinceStartup - cravingStartTime) / cravingDuration);
		}

		public void OnMenuBigButton()
		{
			switch (state)
			{
				case CravingState.IDLE:
					cravingStartTime = Time.realtimeSinceStartup;
					game.audioManager.PlaySound(SoundName.BOUTON_CRAVING);
					game.analytics.QueueEvent(EVENT_CATEGORY.General, EVENT_TYPE.CravingRequest);
					SetState(CravingState.CRAVING);
					break;
				case CravingState.CRAVING:
					game.audioManager.PlaySound(SoundName.BOUTON_CRAQUAGE);
					SetState(CravingState.QUESTIONNAIRE);
					TriggerCraquageQuestionnairePopup();
					break;
			}
		}

		void SetState(CravingState newState)
		{
			state = newState;
			OnCraquageStateChange.Dispatch();
		}

		void Update()
		{
			if (state != CravingState.CRAVING) return;
			OnCraquageTimer.Dispatch();
			if (GetNormalizedTimer() >= 1)
			{
				SetState(CravingState.IDLE);
				if (GameController.OnCravingSuccess != null) GameController.OnCravingSuccess();
			}
		}

		protected override void OnCraquageOk(UIPopupData pop)
		{
			// only the first popup carries the second one
			allege = pop.data is UIPopupData;
			base.OnCraquageOk(pop);
		}

		protected override void CraquageQuestionsCancelled(UIPopupData popupData)
		{
			base.CraquageQuestionsCancelled(popupData);
			SetState(CravingState.CRAVING);
		}

		protected override void CraquageQuestionsDone()
		{
			base.CraquageQuestionsDone();
			game.uiManager.KillScreen();
			if (allege)
			{
				DoCraquageAllege();
				if (GameController.OnCraquageMinor != null) GameController.OnCraquageMinor();
			}
			else
			{
				DoCraquageFull();
				if (GameController.OnCraquageMajor != null) GameController.OnCraquageMajor();
			}
			SetState(CravingState.IDLE);
		}

		public override void OnDestroy()
		{
			GameController.OnCravingSuccess -= CravingSuccess;
			GameController.OnCraquageMinor -= CraquageMinorAnalytics;
			GameController.OnCraquageMajor -= CraquageMajorAnalytics;
			if (game != null)
			{
				game.OnGameStart.RemoveEventListener(OnGameStart);
				game.OnGameLoaded.RemoveEventListener(OnGameLoaded);
			}
		}
	}
}
