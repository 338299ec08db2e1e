/*
 * Rounds a time down by integer tick division, so 10:47 at 15 minutes gives 10:45; the result's
 * Kind is Unspecified.
 */
using System;

namespace Eclipse.Logbook.Types.Utility
{
    public static class TimeTruncator
    {
        public static DateTime Trunc(this DateTime timestamp, TimeSpan resolution)
        {
            return new DateTime(timestamp.Ticks / resolution.Ticks * resolution.Ticks);
        }
    }
}
