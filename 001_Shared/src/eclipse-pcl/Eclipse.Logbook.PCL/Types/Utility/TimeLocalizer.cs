/*
 * Converts between UTC and a fixed set of named North American zones, each built from an offset
 * and a daylight flag. The US daylight rule is hard-coded as local 2:00 on the second Sunday of
 * March up to local 2:00 on the first Sunday of November. The zone table is built once and cached
 * in static fields. Both conversions resolve names through LookupTimezoneInfo, apply the offset
 * and daylight hour, then correct for the spring gap or the repeated fall hour.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Types.Utility
{
    public class TimeLocalizer
    {
        private static Dictionary<string, TimezoneInfo> timezones;

        private static Dictionary<string, TimezoneInfo> timezonesWithLocal;

        private static readonly TimeSpan OneHour = new TimeSpan(1, 0, 0);

        private static readonly TimeSpan Zero    = new TimeSpan(0);

        /// <summary>
        /// Both dictionaries are filled on the first call whatever allowLocal is, and the live
        /// cached instances are returned, so a caller's edits affect every later lookup. The entry
        /// under the empty name records the device's base offset and daylight support as they stood
        /// at that first call.
        /// </summary>
        public static Dictionary<string, TimezoneInfo> GetTimezones(bool allowLocal)
        {
            if (timezones == null)
            {
                timezones = new Dictionary<string, TimezoneInfo>();
                timezones.Add("Eastern",  new TimezoneInfo(new TimeSpan(-5, 0, 0), true));
                timezones.Add("Central",  new TimezoneInfo(new TimeSpan(-6, 0, 0), true));
                timezones.Add("Mountain", new TimezoneInfo(new TimeSpan(-7, 0, 0), true));
                timezones.Add("Pacific",  new TimezoneInfo(new TimeSpan(-8, 0, 0), true));
                timezones.Add("Arizona",  new TimezoneInfo(new TimeSpan(-7, 0, 0), false));
                timezones.Add("Newfoundland", new TimezoneInfo(new TimeSpan(-3, -30, 0), true));
                timezones.Add("Atlantic", new TimezoneInfo(new TimeSpan(-4, 0, 0), true));
                timezones.Add("Saskatchewan", new TimezoneInfo(new TimeSpan(-6, 0, 0), false));
                timezones.Add("Utc", new TimezoneInfo(new TimeSpan(0), false));
                timezonesWithLocal = new Dictionary<string, TimezoneInfo>();
                foreach (var kvpair in timezones)
                {
                    timezonesWithLocal.Add(kvpair.Key, kvpair.Value);
                }
                timezonesWithLocal.Add("", new TimezoneInfo(TimeZoneInfo.Local.BaseUtcOffset, TimeZoneInfo.Local.SupportsDaylightSavingTime));
            }
            if (allowLocal)
                return timezonesWithLocal;
            return timezones;
        }

        public static DateTime LocalToUtc( String timezoneName, DateTime localTimestamp)
        {
            return LocalToUtc(timezoneName, localTimestamp, false);
        }
        
        public static DateTime LocalToUtc( String timezoneName, DateTime localTimestamp, bool allowLocal)
        {
            return LocalToUtc(timezoneName, localTimestamp, allowLocal, false);
        }

        /// <summary>
        /// Subtracts the zone's UtcAdjustForLocalTime, then one hour more inside the daylight
        /// window. For an adjust of -5 hours, local 12:00 in July gives 17:00 minus 1 hour, which
        /// is 16:00 UTC. The flag picks the later, standard-time reading of the repeated fall hour:
        /// local 1:30 gives 5:30 UTC by default and 6:30 with the flag. A spring-gap time such as
        /// 2:30 comes out as 7:30 UTC, the same as 3:30.
        /// </summary>
        public static DateTime LocalToUtc( String timezoneName, DateTime localTimestamp, bool allowLocal, bool secondPassThroughLocalHourInFall)
        {
            TimezoneInfo currentTimezone               = LookupTimezoneInfo(timezoneName, allowLocal);
            DateTime     utcTimestamp           = localTimestamp.Subtract(currentTimezone.UtcAdjustForLocalTime);
            if (FallsInDaylightSavings(currentTimezone, localTimestamp))
            {
                utcTimestamp = utcTimestamp.Subtract(TimeLocalizer.OneHour);
            }
            utcTimestamp = AdjustIfSecondPassThroughOneAMInFall(localTimestamp, utcTimestamp, secondPassThroughLocalHourInFall);
            utcTimestamp = AutoCorrectTimestampInNonExistentSpringHour(localTimestamp, utcTimestamp);
            return utcTimestamp;
        }


        public static DateTime UtcToLocal( String timezoneName, DateTime utcTimestamp)
        {
            return TimeLocalizer.UtcToLocal(timezoneName, utcTimestamp, false);
        }
        
        /// <summary>
        /// Adds the adjust, then one hour when that standard-time reading falls in the daylight
        /// window. For an adjust of -5 hours, UTC times from 06:00 up to 07:00 on the fall-back day
        /// are moved back an hour, so they read as the repeated 1:00 hour in standard time: 06:30
        /// UTC gives 1:30, not 2:30.
        /// </summary>
        public static DateTime UtcToLocal( String timezoneName, DateTime utcTimestamp, bool allowLocal)
        {
            TimezoneInfo currentTimezone                 = LookupTimezoneInfo(timezoneName, allowLocal);
            DateTime     localTimestamp           = utcTimestamp.Add(currentTimezone.UtcAdjustForLocalTime);
            DateTime     utcLocalTwoAmFirstSundayInNovember = TimeLocalizer.LocalTwoAmFirstSundayInNovember(utcTimestamp.Year).Add(-currentTimezone.UtcAdjustForLocalTime);
            if (FallsInDaylightSavings(currentTimezone, localTimestamp))
            {
                localTimestamp = localTimestamp.Add(TimeLocalizer.OneHour);
            }
            TimeSpan secondsFromDuplicateOneAMInFall = (utcLocalTwoAmFirstSundayInNovember - utcTimestamp);
            if (currentTimezone.ObservesUsDaylightSavings && (secondsFromDuplicateOneAMInFall <= TimeLocalizer.OneHour) && (secondsFromDuplicateOneAMInFall > TimeLocalizer.Zero))
            {
                localTimestamp = localTimestamp.Add(-TimeLocalizer.OneHour);
            }
            return localTimestamp;
        }
        
        // end public methods

        private static TimezoneInfo LookupTimezoneInfo(String timezoneName, bool allowLocal)
        {
            // Null is treated as the empty name, which only the allowLocal table contains. Any
            // name not found, including one in a different letter case such as "pacific", falls
            // back to Eastern.
            if (timezoneName == null)
            {
                timezoneName = "";
            }
            var list = TimeLocalizer.GetTimezones(allowLocal);
            if (!(list.ContainsKey(timezoneName)))
            {
                timezoneName = "Eastern";
            }
            return list[timezoneName];
        }

        private static DateTime AutoCorrectTimestampInNonExistentSpringHour(DateTime value, DateTime utcTimestamp)
        {
            // A local time from 2:00 up to 3:00 on the spring-forward day does not exist locally;
            // adding an hour maps it to the matching time after the jump.
            TimeSpan secondsIntoNonExistentSpringHour = (value - TimeLocalizer.LocalTwoAmSecondSundayInMarch(value.Year));
            if ((secondsIntoNonExistentSpringHour >= TimeLocalizer.Zero) && (secondsIntoNonExistentSpringHour < TimeLocalizer.OneHour))
            {
                utcTimestamp = utcTimestamp.Add(TimeLocalizer.OneHour);
            }
            return utcTimestamp;
        }

        private static DateTime AdjustIfSecondPassThroughOneAMInFall(DateTime value, DateTime utcTimestamp, bool secondPassThroughLocalHourInFall)
        {
            // Only with the flag, local times from 1:00 up to 2:00 on the fall-back day get an
            // extra hour, moving them from the daylight reading to the standard one.
            TimeSpan secondsFromSecondPass = (TimeLocalizer.LocalTwoAmFirstSundayInNovember(value.Year) - value);
            if (secondPassThroughLocalHourInFall && (secondsFromSecondPass > TimeLocalizer.Zero) && (secondsFromSecondPass <= TimeLocalizer.OneHour))
            {
                utcTimestamp = utcTimestamp.Add(TimeLocalizer.OneHour);
            }
            return utcTimestamp;
        }

        /// <summary>
        /// For local time.
        /// </summary>
        public static Boolean FallsInDaylightSavings( TimezoneInfo currentTimezone, DateTime localTimestamp)
        {
            Boolean fallsInDst = false;
            // The window is half-open in local time: 2:00 on the spring day counts as daylight
            // time and 2:00 on the fall day does not. The repeated 1:00 hour counts as daylight
            // time unless a caller corrects it.
            if (currentTimezone.ObservesUsDaylightSavings && (localTimestamp >= TimeLocalizer.LocalTwoAmSecondSundayInMarch( localTimestamp.Year)) && (localTimestamp < TimeLocalizer.LocalTwoAmFirstSundayInNovember( localTimestamp.Year)))
            {
                fallsInDst = true;
            }
            return fallsInDst;
        }

        /// <summary>
        /// Returns the date that springs forward
        /// </summary>
        public static DateTime LocalTwoAmSecondSundayInMarch( int localTimeYear)
        {
            DateTime twoAmInMarch = DateTime.MaxValue;
            // Days 8 to 14 always include exactly one Sunday, so the loop always breaks and the
            // MaxValue start is never returned; if the 8th is a Wednesday it stops on the 12th.
            // Days 1 to 7 work the same way for November.
            for (var day = 8; day <= 14; day++)
            {
                twoAmInMarch = new DateTime( localTimeYear, 3, day, 2, 0, 0);
                if (twoAmInMarch.DayOfWeek == DayOfWeek.Sunday)
                {
                    break;
                }
            }
            return twoAmInMarch;
        }

        /// <summary>
        /// Returns the date that falls back
        /// </summary>
        public static DateTime LocalTwoAmFirstSundayInNovember(int localTimeYear)
        {
            DateTime twoAMInNovember = DateTime.MaxValue;
            for (var day = 1; day <= 7; day++)
            {
                twoAMInNovember = new DateTime( localTimeYear, 11, day, 2, 0, 0);
                if ( twoAMInNovember.DayOfWeek == DayOfWeek.Sunday)
                {
                    break;
                }
            }
            return twoAMInNovember;
        }

        public static TimeSpan TimeOffsetFromUtc(string localTimezone)
        {
            // CurrentTime.Now is passed to UtcToLocal, so it is read as UTC. The result is UTC
            // minus local time, which is positive west of UTC: +4 hours for a zone at UTC-4 in
            // daylight time.
            DateTime   now      = CurrentTime.Now;
            DateTime   localNow = UtcToLocal(localTimezone, now);
            TimeSpan difference = (now - localNow);
            return difference;
        }

    }
}
