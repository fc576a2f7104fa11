using System;

namespace Hedgehog.Utilities
{
	/// <summary>
	/// Small shared helpers.
	/// </summary>
	public static class UT
	{
		/// <summary>
		/// How far the local day has gone, from 0 at midnight to just under 1 (0.5 at noon), on the
		/// device clock. Compared with the maxDayPercent bounds of the sound timings.
		/// </summary>
		public static double localTimeOfDay
		{
			get { return DateTime.Now.TimeOfDay.TotalSeconds / 86400.0; }
		}
	}
}
