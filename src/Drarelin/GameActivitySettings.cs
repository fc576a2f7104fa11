using System;

namespace Drarelin
{
	/// <summary>
	/// Economy and unlocking of one activity (GameSettings.activitySettings).
	/// </summary>
	[Serializable]
	public class GameActivitySettings
	{
		public ActivityName activityName;
		/// <summary>Progress (percent of GameSettings.nbJours) at which the activity unlocks.</summary>
		public double unlockTime;
		/// <summary>1-based place in the unlock order; 0 for none.</summary>
		public int unlockOrder;
		/// <summary>Price of level 1; each next level costs curveCoeff times more.</summary>
		public double firstLevelPrice = 10;
		public double curveCoeff = 1.15;
		/// <summary>Coins per second earned per level.</summary>
		public double ppsPerLevel = 0.1;
	}
}
