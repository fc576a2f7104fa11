using System;

namespace Drarelin
{
	/// <summary>
	/// A time slot from startHour:startMinute to endHour:endMinute on startDate, or on every day
	/// from startDate on when everyday is set. An end not after the start runs past midnight.
	/// </summary>
	[Serializable]
	public class DayPeriod
	{
		/// <summary>
		/// The day, at midnight.
		/// </summary>
		public DateTime? startDate;
		public int startHour;
		public int startMinute;
		public int endHour;
		public int endMinute;
		public bool everyday;

		public DayPeriod()
		{
		}

		public DayPeriod(DateTime date, int startHour, int endHour)
		{
			startDate = date.Date;
			this.startHour = startHour;
			this.endHour = endHour;
		}

		public DayPeriod Clone()
		{
			return (DayPeriod)MemberwiseClone();
		}

		DateTime Day
		{
			get { return startDate.HasValue ? startDate.Value.Date : DateTime.Today; }
		}

		DateTime StartOn(DateTime day)
		{
			return day.AddHours(startHour).AddMinutes(startMinute);
		}

		DateTime EndOn(DateTime day)
		{
			DateTime start = StartOn(day);
			DateTime end = day.AddHours(endHour).AddMinutes(endMinute);
			if (end <= start)
				end = end.AddDays(1);
			return end;
		}

		public bool ContainsDate(DateTime date)
		{
			if (!everyday)
				return date >= StartOn(Day) && date < EndOn(Day);

			// The slot that started the day before may still run past midnight.
			for (int back = 0; back <= 1; back++)
			{
				DateTime day = date.Date.AddDays(-back);
				if (day < Day)
					continue;
				if (date >= StartOn(day) && date < EndOn(day))
					return true;
			}
			return false;
		}

		/// <summary>
		/// The start of the slot; for an everyday slot the next start from now (today's if it is
		/// still ahead), never before startDate.
		/// </summary>
		public DateTime GetNextStartDate()
		{
			if (!everyday)
				return StartOn(Day);

			DateTime now = DateTime.Now;
			DateTime day = now.Date < Day ? Day : now.Date;
			DateTime start = StartOn(day);
			if (start < now)
				start = StartOn(day.AddDays(1));
			return start;
		}
	}
}
