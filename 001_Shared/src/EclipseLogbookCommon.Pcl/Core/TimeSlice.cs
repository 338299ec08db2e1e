/*
 * Snaps timestamps to fixed-size slices counted from tick zero: with one-minute slices, 10:07:42
 * gives start 10:07 and end 10:08, while 10:07:00 gives 10:07 for both.
 */
using System;

namespace Eclipse.Logbook.Core
{
	public static class TimeSlice
	{
		public static DateTime StartOfTimeSliceForTimestamp(TimeSpan timeSliceSize, DateTime timestamp)
		{
			return new DateTime (timestamp.Ticks / timeSliceSize.Ticks * timeSliceSize.Ticks);
		}

		public static DateTime EndOfTimeSliceForTimestamp(TimeSpan timeSliceSize, DateTime timestamp)
		{
			DateTime finish = StartOfTimeSliceForTimestamp (timeSliceSize, timestamp);
			if (timestamp.Ticks % timeSliceSize.Ticks != 0) {
				finish = finish + timeSliceSize;
			}
			return finish;
		}
	}
}
