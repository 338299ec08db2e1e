/*
 * Offers CurrentTime's UTC/local conversions as DateTime and string extension methods. Each method
 * only forwards its arguments, so all conversion rules and timezone handling belong to
 * CurrentTime.
 */
using System;

namespace Eclipse.Logbook.Types
{
    /// <summary>
    /// CurrentTime's conversions between UTC and a named local timezone, as extensions
    /// </summary>
    public static class TimeZoneExtensions
    {
        public static DateTime UtcToLocal(this DateTime utcTimestamp, string localTimezone)
        {
            return CurrentTime.UtcToLocal(utcTimestamp, localTimezone);
        }

        public static DateTime LocalToUtc(this DateTime localTimestamp, string localTimezone)
        {
            return CurrentTime.LocalToUtc(localTimestamp, localTimezone);
        }

        /// <summary>
        /// Same conversion as LocalToUtc above, with the receiver swapped so that it can be called
        /// on the timezone name.
        /// </summary>
        public static DateTime LocalToUtc(this string localTimezone, DateTime localTimestamp)
        {
            return CurrentTime.LocalToUtc(localTimestamp, localTimezone);
        }
    }
}
