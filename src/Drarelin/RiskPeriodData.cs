using System;
using System.Collections.Generic;

namespace Drarelin
{
	/// <summary>
	/// The player's risk periods, stored as JSON in the profile (riskPeriodData).
	/// </summary>
	[Serializable]
	public class RiskPeriodData
	{
		public List<RiskPeriod> periods = new List<RiskPeriod>();
	}
}
