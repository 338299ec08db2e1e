using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Extensions
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// True once the span has passed since the time (UTC).
        /// </summary>
        public static bool TimeHasPassed(this DateTime utc, TimeSpan span)
        {
            return DateTime.UtcNow >= utc + span;
        }

        /// <summary>
        /// start, start + interval, ... up to and including end.
        /// </summary>
        public static IEnumerable<DateTime> EachIntervalUntil(this DateTime start, DateTime end, TimeSpan interval)
        {
            for (var moment = start; moment <= end; moment += interval)
            {
                yield return moment;
            }
        }

        public static DateTime FirstOfNextMonth(this DateTime value)
        {
            return new DateTime(value.Year, value.Month, 1, 0, 0, 0, value.Kind).AddMonths(1);
        }
    }
}
