/*
 * Parses pipe-delimited records into timeline values and trims DateTimes to whole minutes.
 */
using System;
using Eclipse.Logbook.Types.Utility;

namespace Eclipse.Logbook.Types
{
    public static class TimelineValueExtentions
    {
        public static void Parse(this TimelineValueBase setting, string pipedFields)
        {
            // The layout is type|driver id|tractor|timestamp|value. A type other than SettingType
            // throws, fewer than five fields throw IndexOutOfRangeException, and a bad timestamp
            // becomes DateTime.MinValue.
            var parts = pipedFields.Split('|');
            if (setting.SettingType != parts[0])
            {throw new Exception("Incorrect setting type (" + parts[0] + ") for class (" + setting.SettingType + ").");}
            int i = 1;
            setting.DriverGlobalId = int.Parse(parts[i++]);
            setting.TractorNumber = parts[i++];
            setting.TimestampUtc = BriefTimeFormats.ToFluxTime(parts[i++]);
            setting.Value = parts[i++];
        }

        public static DateTime WithoutSeconds(this DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);
        }

        public static DateTime StartOfNextMinute(this DateTime dt)
        {
            // Always moves forward: 10:15:00 and 10:15:40 both give 10:16:00.
            return dt.WithoutSeconds().AddMinutes(1);
        }
    }
}
