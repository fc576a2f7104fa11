using System;
using System.Collections.Generic;
using System.Linq;

namespace Drarelin
{
	/// <summary>
	/// The tutorials of the game data (game.tutorial): each TutoElementType (and, for some, an
	/// activity) shows its tutorial conversation the first time it is triggered, then goes on
	/// with the caller's action. Seen tutorials are saved.
	/// </summary>
	public class TutorialController
	{
		[SaveableProperty]
		public List<int> seenTutoIds = new List<int>();

		GameController game;

		public TutorialController(GameController game)
		{
			this.game = game;
		}

		/// <summary>
		/// Shows the tutorial of this type (for activityId when not negative: the ActivityName's
		/// value), unless seen already and not forced, then calls onComplete.
		/// </summary>
		public void TriggerTutorial(TutoElementType type, Action onComplete = null, int activityId = -1, bool force = false)
		{
			GameData data = GameDataManager.instance.gameData;
			List<TutoElementData> tutos = data != null && data.tutos != null
				? data.tutos.Where(t => t != null && t.tutoType == type && (activityId < 0 || (int)t.activityId == activityId)
					&& t.CountryFilterMatchesCurrentCountry()).OrderBy(t => t.id).ToList()
				: new List<TutoElementData>();

			if (!force) tutos = tutos.Where(t => !seenTutoIds.Contains(t.id)).ToList();

			if (tutos.Count == 0)
			{
				if (onComplete != null) onComplete();
				return;
			}

			foreach (TutoElementData t in tutos)
			{
				if (!seenTutoIds.Contains(t.id)) seenTutoIds.Add(t.id);
			}
			game.SetSaveDirty(false);
			game.scenario.PlayConversation(tutos.Cast<StoryElementData>().ToList(), onComplete);
		}
	}
}
