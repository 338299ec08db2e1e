/*
 * Rounds a DateTime down to a multiple of the span counted from tick zero; with one second,
 * 10:15:42.678 becomes 10:15:42. A zero span throws DivideByZeroException.
 */
using System;

namespace Eclipse.Logbook.Shared.Utility
{
    public static class DateTimeExtensions
    {
        public static DateTime Truncate(this DateTime dateTime, TimeSpan timeSpan)
        {
            return dateTime.AddTicks(-(dateTime.Ticks % timeSpan.Ticks));
        }
    }
}
