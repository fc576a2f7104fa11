using System;

namespace Drarelin
{
	/// <summary>
	/// Conversions between dates and the server's Unix timestamps (seconds since 1970-01-01 UTC).
	/// </summary>
	public static class DateUtils
	{
		static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static double ToTimeStamp(DateTime date)
		{
			return (date.ToUniversalTime() - epoch).TotalSeconds;
		}

		public static DateTime FromTimestampToDateTimeUTC(long timestamp)
		{
			return epoch.AddSeconds(timestamp);
		}
	}
}
