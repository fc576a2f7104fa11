using System;
using System.Collections.Generic;

namespace Drarelin
{
	/// <summary>
	/// The virtual day of each setback, stored as JSON in the profile (craquagesData).
	/// </summary>
	[Serializable]
	public class DatesCraquages
	{
		public List<double> days = new List<double>();
	}
}
