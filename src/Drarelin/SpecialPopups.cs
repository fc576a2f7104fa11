using System;

namespace Drarelin
{
	/// <summary>
	/// The popups that open and close the programme (game.specialPopups). Their texts are the
	/// translations of "pop.gamestart.*" and "pop.gameend.*" (title, message, ok).
	/// </summary>
	public class SpecialPopups
	{
		GameController game;

		public SpecialPopups(GameController game)
		{
			this.game = game;
		}

		/// <summary>Welcome popup of a new player; onDone runs when it closes.</summary>
		public void TriggerGameStartPopup(Action<UIPopupData> onDone)
		{
			Show("pop.gamestart", onDone);
		}

		/// <summary>Popup at the end of the programme; onDone runs when it closes.</summary>
		public void TriggerGameEndPopup(Action<UIPopupData> onDone)
		{
			Show("pop.gameend", onDone);
		}

		void Show(string key, Action<UIPopupData> onDone)
		{
			UIPopupData pd = new UIPopupData();
			pd.name = key;
			pd.title = (key + ".title").Translate();
			pd.message = UIPopupManager.ReplaceMessageVariables((key + ".message").Translate());
			pd.btn1Label = (key + ".ok").Translate();
			pd.canKillOnMouseClickOut = false;
			pd.OnPopupDone = onDone;
			game.uiManager.popupManager.EnqueuePopup(pd);
		}
	}
}
