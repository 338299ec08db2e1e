/*
 * Holds a fixed UTC offset for local time and whether US daylight-saving rules apply; it only
 * stores these values and converts nothing.
 */
using System;

namespace Eclipse.Logbook.Types.Utility
{
    public class TimezoneInfo
    {

        public TimezoneInfo(TimeSpan utcAdjustForLocalTime, bool observesUsDaylightSavings)
        {
            this.UtcAdjustForLocalTime = utcAdjustForLocalTime;
            this.ObservesUsDaylightSavings = observesUsDaylightSavings;
        }

        public TimeSpan UtcAdjustForLocalTime { get; set; }
        public bool ObservesUsDaylightSavings { get; set; }
    }
}
