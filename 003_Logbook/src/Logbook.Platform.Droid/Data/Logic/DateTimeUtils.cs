/*
 * Drops seconds and smaller units: 10:42:37.5 becomes 10:42:00, with Kind reset to Unspecified.
 */
using System;

namespace Eclipse.Logbook.Data.Logic
{
	public static class DateTimeUtils
	{
		public static DateTime TruncateToMinute(DateTime timestamp)
		{
			return new DateTime(timestamp.Year, timestamp.Month, timestamp.Day, timestamp.Hour, timestamp.Minute, 0);
		}
	}
}
