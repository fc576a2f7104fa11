using System;
using System.Globalization;
using Newtonsoft.Json;
using org.mariuszgromada.math.mxparser;

namespace Drarelin
{
	/// <summary>
	/// One named argument of a game data event's condition (from the data's "args"). Before each
	/// evaluation SetupForEvaluation gives it its current value, read from the static player values
	/// that SchedulerEventManager.UpdateConditionArguments refreshes:
	/// DayOfWeek: day of the week, Monday 1 to Sunday 7;
	/// DateOffset: virtual days since quitting;
	/// DateInterval: 1 when those virtual days are within [min, max], else 0;
	/// FixedDate: 1 on date ("yyyy-MM-dd", or "MM-dd" every year), else 0;
	/// FixedDateInterval: 1 from date to endDate included, else 0;
	/// HourInterval: 1 when the hour of the day is within [min, max) (past midnight if max &lt; min), else 0;
	/// Data: the player value named by dataConditionType (Birthdate: 1 on the birthday);
	/// Action: left as the game sets it (SetArgumentValue).
	/// </summary>
	[Serializable]
	public class ConditionArgument
	{
		public static DateTime startDate;
		public static DateTime currentVirtualDate;
		public static DateTime currentExactDate;
		public static double economy;
		public static double playerAge;
		public static int smokerProfile;
		public static int cigarettesNotSmoked;
		public static bool isPlayerBirthday;

		public string argName;
		public ConditionArgumentType type;
		public PlayerDataConditionType dataConditionType;
		public double min;
		public double max;
		public string date;
		public string endDate;

		[JsonIgnore]
		public Argument argObject;

		public void SetupForEvaluation()
		{
			if (argObject == null || type == ConditionArgumentType.Action)
				return;
			argObject.setArgumentValue(CurrentValue());
		}

		double CurrentValue()
		{
			DateTime now = currentExactDate;
			double virtualDays = (currentVirtualDate - startDate).TotalDays;
			switch (type)
			{
				case ConditionArgumentType.DayOfWeek:
					return now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek;
				case ConditionArgumentType.DateOffset:
					return virtualDays;
				case ConditionArgumentType.DateInterval:
					return virtualDays >= min && virtualDays <= max ? 1 : 0;
				case ConditionArgumentType.FixedDate:
					return SameDay(now, date) ? 1 : 0;
				case ConditionArgumentType.FixedDateInterval:
					return InDateInterval(now) ? 1 : 0;
				case ConditionArgumentType.HourInterval:
					double hour = now.TimeOfDay.TotalHours;
					bool inside = max >= min ? (hour >= min && hour < max) : (hour >= min || hour < max);
					return inside ? 1 : 0;
				case ConditionArgumentType.Data:
					switch (dataConditionType)
					{
						case PlayerDataConditionType.Profile: return smokerProfile;
						case PlayerDataConditionType.Age: return playerAge;
						case PlayerDataConditionType.Economy: return economy;
						case PlayerDataConditionType.NumCigNotSmoked: return cigarettesNotSmoked;
						case PlayerDataConditionType.Birthdate: return isPlayerBirthday ? 1 : 0;
					}
					return 0;
			}
			return 0;
		}

		/// <summary>
		/// "MM-dd" dates repeat every year; they are given the year of the day compared.
		/// </summary>
		static bool TryParseDate(string text, int year, out DateTime result)
		{
			result = DateTime.MinValue;
			if (string.IsNullOrEmpty(text))
				return false;
			if (DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
				return true;
			DateTime md;
			if (DateTime.TryParseExact(text, "MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out md))
			{
				result = new DateTime(year, md.Month, Math.Min(md.Day, DateTime.DaysInMonth(year, md.Month)));
				return true;
			}
			return false;
		}

		static bool SameDay(DateTime now, string text)
		{
			DateTime d;
			return TryParseDate(text, now.Year, out d) && d.Date == now.Date;
		}

		bool InDateInterval(DateTime now)
		{
			DateTime from, to;
			if (!TryParseDate(date, now.Year, out from) || !TryParseDate(endDate, now.Year, out to))
				return false;
			return now.Date >= from.Date && now.Date <= to.Date;
		}
	}
}
