using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Drarelin
{
	public partial class GameSettings
	{
		[Header("Jeu")]
		public GameType gameType = GameType.DRARELIN;
		public ReleaseType releaseType = ReleaseType.RELEASE;
		public string gameVersion = "1.0.0";
		/// <summary>Base address of the back office, ending with a slash.</summary>
		public string server = "http://127.0.0.1:8080/";

		/// <summary>Length of the programme in days: the island is complete and the game ends after it.</summary>
		public int nbJours = 222;

		/// <summary>Average RDV multiplier: an unlocked activity's gain per click is divided by it.</summary>
		public double averageRDVMult = 2;

		[Header("Musique")]
		/// <summary>Upper bounds (fraction of the day) of the five morning tracks' windows.</summary>
		public double[] morningTrackMaxDayPercent = new double[] { 0.3, 0.45, 0.6, 0.75, 1.0 };
		/// <summary>The hour each morning track belongs to, in track order.</summary>
		public static List<int> morningTrackRelatedToHour = new List<int> { 7, 10, 14, 18, 21 };
		public CourseSoundTime[] courseSoundTimings = new CourseSoundTime[0];

		/// <summary>Null when the activity has no settings.</summary>
		public GameActivitySettings GetActivitySettingByName(ActivityName activityName)
		{
			if (activitySettings == null) return null;
			foreach (GameActivitySettings s in activitySettings)
			{
				if (s.activityName == activityName) return s;
			}
			Debug.LogError("[GameSettings] no activity settings for " + activityName);
			return null;
		}

		GameActivitySettings[] _unlockOrdered;
		/// <summary>The activities with an unlock order, in that order (unlockOrder 1 first).</summary>
		public GameActivitySettings[] unlockOrderedGameActivitySettings
		{
			get
			{
				if (_unlockOrdered == null && activitySettings != null)
				{
					_unlockOrdered = activitySettings.Where(s => s.unlockOrder > 0).OrderBy(s => s.unlockOrder).ToArray();
				}
				return _unlockOrdered;
			}
		}
	}
}
