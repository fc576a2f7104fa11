using System;
using Newtonsoft.Json;

namespace Drarelin
{
	/// <summary>
	/// A named moment of the day when the player is at risk of smoking, with a note.
	/// </summary>
	[Serializable]
	public class RiskPeriod
	{
		public string name = string.Empty;
		public string note = string.Empty;
		public DayPeriod period;

		/// <summary>
		/// Whether the row showing it in the risks screen is unfolded.
		/// </summary>
		[JsonIgnore]
		public bool opened;

		/// <summary>
		/// Copies the texts and a separate copy of the period, so later edits of either side stay
		/// apart.
		/// </summary>
		public void CopyFrom(RiskPeriod other)
		{
			name = other.name;
			note = other.note;
			period = other.period == null ? null : other.period.Clone();
		}
	}
}
