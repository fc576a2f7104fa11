using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// The mini-games' successes of the game data (game.gameSuccess): a success is won when an
	/// activity reports a value of its type reaching the success's threshold. A won success shows
	/// a shareable popup, or starts its coin multiplier RDV when it has one. Won successes are saved.
	/// </summary>
	public class GameSuccessController
	{
		[SaveableProperty]
		public List<int> validSuccessIds = new List<int>();

		/// <summary>The successes won so far.</summary>
		public List<GameSuccessElementData> validSuccesses = new List<GameSuccessElementData>();

		GameController game;

		public GameSuccessController(GameController game)
		{
			this.game = game;
		}

		List<GameSuccessElementData> all
		{
			get
			{
				GameData data = GameDataManager.instance.gameData;
				return data != null && data.gamesuccesses != null ? data.gamesuccesses : new List<GameSuccessElementData>();
			}
		}

		/// <summary>Rebuilds validSuccesses from the saved ids (after a load).</summary>
		public void RefreshValidSuccesses()
		{
			validSuccesses = all.Where(s => s != null && validSuccessIds.Contains(s.id)).ToList();
		}

		/// <summary>
		/// An activity reports a value (a session time, a combo, a count...): every success of
		/// that type, for that activity or for all, whose threshold the value reaches is won.
		/// </summary>
		public void TriggerSuccess(ActivityName activity, GameSuccessType type, double value)
		{
			foreach (GameSuccessElementData s in all)
			{
				if (s == null || s.gameSuccessType != type || validSuccessIds.Contains(s.id)) continue;
				if (s.activityId != activity && s.activityId != ActivityName.GLOBAL && s.activityId != ActivityName.Unknown) continue;
				if (value < s.variableValue || !s.CountryFilterMatchesCurrentCountry()) continue;
				Validate(s);
			}
		}

		void Validate(GameSuccessElementData s)
		{
			Debug.Log("[GameSuccess] won " + s.id + " " + s.variable + " >= " + s.variableValue);
			validSuccessIds.Add(s.id);
			validSuccesses.Add(s);
			if (!s.isInitialized) s.Initialize();

			if (s.multiplier > 1 && s.multiplierDuration > 0 && game.rdvController != null)
			{
				game.rdvController.StartInstantRDV(s);
			}
			else
			{
				game.scheduleService.scheduler.TriggerGameEventPopups(s);
			}
			game.SetSaveDirty(false);
		}
	}
}
