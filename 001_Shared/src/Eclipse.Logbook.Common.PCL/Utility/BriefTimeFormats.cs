/*
 * Formats DateTime and TimeSpan values for compact display, and converts between DateTime and the
 * yyyyMMddHHmmss "flux" form, held either as a string or as a long. The To... extension methods
 * are thin wrappers over the named static formatters below, and the ordinal formatters share
 * daySuffix. In the flux conversions, 0, an empty string or an unparseable value stands for no
 * time and maps to DateTime.MinValue or null. Day names, month names and AM/PM designators come
 * from the current culture; only the parsers fix InvariantCulture.
 */
using System;
using System.Globalization;

namespace Eclipse.Logbook.Types.Utility
{

    public static class BriefTimeFormats
    {
        public static string ToStringRecentDayMicro(this DateTime dateTime)
        {
            return MicroRecentDay(dateTime);
        }


        public static string ToStringRecentDay(this DateTime dateTime)
        {
            return RecentDayOfWeekDayOfMonth(dateTime);
        }

        public static string ToStringRecintTimeAndDay(this DateTime dateTime)
        {
            return RecentTimeAndDay(dateTime);

        }

        public static string ToShortDateString(this DateTime dateTime)
        {
            // In a .NET custom format the slash is the current culture's date separator, so the
            // output is not always slash-delimited.
            return dateTime.ToString("MM/dd/yy");
        }

        public static string ToMicroString(this TimeSpan timeSpan)
        {
            return TimespanToDayHourMinuteShorthand(timeSpan);
        }

        public static string ToShortString(this TimeSpan timeSpan)
        {
            return TimeSpanToDaysHourMinuteLonghand(timeSpan);
        }

        public static string ToHourMinuteString(this TimeSpan timeSpan)
        {
            return TimeSpanToHourMinuteLimit(timeSpan);
        }

        public static string ToDailyTotalString(this TimeSpan timespan)
        {
            return DailyTotal(timespan);
        }

        public static string ToCondensedTimestampString(this DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// Drops milliseconds and ignores DateTimeKind; ToCondensedTimestampString produces the
        /// same string.
        /// </summary>
        public static string ToFluxTime(this DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmmss");
        }

        public static string ToNullableFluxTime(this DateTime? dateTime)
        {
            if (dateTime == null)
            {
                return "";
            }
            return dateTime.Value.ToString("yyyyMMddHHmmss");
        }

        /// <summary>
        /// The 14 fixed-width digits read as one number, so ordering the longs orders the times;
        /// DateTime.MinValue becomes 10101000000 because its leading zeros are lost.
        /// </summary>
        public static long ToFluxTimeInt(this DateTime dateTime)
        {
            var strTime = dateTime.ToString("yyyyMMddHHmmss");

            return Convert.ToInt64(strTime);
        }

        /// <summary>
        /// Zero is reserved for no time. Any other value is left-padded back to 14 digits, so
        /// 10101000000 returns to "00010101000000" and parses as DateTime.MinValue.
        /// </summary>
        public static DateTime ToFluxTimeInt(this long dateTimeInt)
        {
            if (dateTimeInt == 0)
            {
                return DateTime.MinValue;
            }
            
            var time = dateTimeInt.ToString("00000000000000");
            return time.ToFluxTime();
        }

        /// <summary>
        /// Null maps to 0, which the reverse conversion reads back as null.
        /// </summary>
        public static long ToNullableFluxTimeInt(this DateTime? dateTime)
        {
            if (dateTime == null)
            {
                return 0;
            }

            var strTime = dateTime.Value.ToString("yyyyMMddHHmmss");

            return Convert.ToInt64(strTime);
        }

        public static DateTime? ToNullableFluxTimeInt(this long dateTimeInt)
        {
            DateTime? returnValue = null;

            if (dateTimeInt == 0)
            {
                return returnValue;
            }
            var time = dateTimeInt.ToString("00000000000000");

            returnValue = new DateTime?(time.ToFluxTime());
            return returnValue;
        }

        /// <summary>
        /// Adds milliseconds for 17 digits; ToDateTimeFromUniqueTimestamp parses it back and throws
        /// FormatException on any other shape.
        /// </summary>
        public static string ToUniqueTimestampString(this DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmmssfff");
        }

        public static DateTime ToDateTimeFromUniqueTimestamp(this string timestampString)
        {
            return DateTime.ParseExact(timestampString, "yyyyMMddHHmmssfff", CultureInfo.InvariantCulture);
        }

        public static string ToNearFutureTimestampString(this DateTime futureTime, DateTime currentTime)
        {
            // Gives a lowercased time such as "3:05pm". The weekday is added only when the gap is
            // at least 24 hours, so a time 23 hours ahead on the next calendar day gets none.
            var timestampString = futureTime.ToString("h:mmtt").ToLower();
            var elapsedTime = futureTime.Subtract(currentTime);
            if (elapsedTime.Days > 0)
            {
                timestampString += " " + futureTime.ToString("ddd");
            }
            return timestampString;
        }

        public static DateTime ToFluxTime(this string timestring)
        {
            var returnValue = DateTime.MinValue;
            try
            {
                // Reads only the first 14 characters, so a 17-digit unique timestamp loses its
                // milliseconds; null, short or non-numeric input throws here and yields
                // DateTime.MinValue.
                returnValue = DateTime.ParseExact(timestring.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return returnValue;
        }

        public static DateTime? ToNullableFluxTime(this string value)
        {
            try
            {
                // Unlike ToFluxTime, the whole trimmed string must match the 14-digit pattern;
                // anything else returns null.
                var converted = DateTime.ParseExact(value.Trim(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                return new DateTime?(converted);
            }
            catch
            {
                return null;
            }
        }

        public static string ToDateTimeInLast12Months(this DateTime dateTime)
        {
            return DateTimeInLast12Months(dateTime);
        }

        /// <summary>
        /// Midnight is "M" and noon is "N". Hours 1-11 and 22-23 give only the hour, while 13-21
        /// add a one-letter designator, so in English 15:00 gives "3p" and 23:00 gives "11".
        /// </summary>
        public static string MicroHour(DateTime hr)
        {
            if (hr.Hour == 0) return "M";//midnight
            if (hr.Hour == 12) return "N";//noon
            // The leading space stops a one-letter pattern being read as a standard format
            // specifier; Trim removes it afterwards.
            var format = " ht";
            if (hr.Hour <= 11 || hr.Hour >= 22)
            {
                format = " h";
            }
            return hr.ToString(format).ToLower().Trim();

        }
        
        public static string MicroRecentDay(DateTime timestampUtc)
        {
            // Compares against UtcNow, so the argument should be UTC. Times over seven days old,
            // or in the future, show the day of the month; otherwise the first two letters of the
            // weekday, such as "Mo" in English.
            if ((DateTime.UtcNow.Subtract(timestampUtc) > new TimeSpan(7, 0, 0, 0)) || (timestampUtc > DateTime.UtcNow))
            {
                return timestampUtc.ToString(" d").Trim();
            }
            return timestampUtc.ToString("ddd").Substring(0, 2);
        }
        public static string RecentDayOfWeekDayOfMonth(DateTime d)
        {
            // Weekday abbreviation plus ordinal day, for example "Mon 1st".
            return d.ToString("ddd") + " " + d.Day.ToString() + daySuffix(d.Day);
        }

        public static string DateTimeInLast12Months(DateTime d)
        {
            return d.ToString("ddd MMM") + " " + d.Day.ToString() + daySuffix(d.Day) + " " + d.ToString("h:mmtt").ToLower();
        }


        static string daySuffix(int number)
        {
            // The 11-13 override comes last: 12 first gets "nd" from remainder 2 and then becomes
            // "th", while 22 keeps "nd".
            var remainder = number % 10;
            var suffix = remainder == 1 ? "st" : remainder == 2 ? "nd" : remainder == 3 ? "rd" : "th";
            if (number >= 11 && number <= 13) suffix = "th";
            return suffix;
        }

        public static string RecentTimeAndDay(DateTime td)
        {
            var timeFormat = "h:mmtt";
            // On the hour the minutes are dropped: 15:00 gives "3pm Mon 1st" and 15:05 gives
            // "3:05pm Mon 1st".
            if (td.Minute == 0)
            {
                timeFormat = "htt";
            }
            return td.ToString(timeFormat).ToLower() + " " + RecentDayOfWeekDayOfMonth(td);
        }

        public static string TimespanToDayHourMinuteShorthand(TimeSpan duration)
        {
            // Hours, then two-digit minutes, with days in front: 1 day 2 h 5 min gives "1d 2:05",
            // 5 min alone gives ":05" and zero gives "". Seconds are ignored, and a negative span
            // has no positive parts, so it also gives "".
            var formattedString = "";
            if (duration.Hours > 0)
            {
                formattedString += duration.Hours.ToString();
            }

            if (duration.Minutes > 0)
            {
                formattedString += ":" + duration.Minutes.ToString("00");
            }
            if (duration.Days > 0)
            {
                formattedString = duration.Days + "d " + formattedString;
            }
            return formattedString;
        }


        public static string TimeSpanToDaysHourMinuteMediumhand(TimeSpan duration)
        {
            // Days are put in front with no space, so 1 day 2 h 5 min gives "1d2h 5m".
            string formattedString = "";
            if (duration.Hours > 0)
            {
                formattedString += duration.Hours.ToString() + "h";
            }
            if (duration.Minutes > 0)
            {
                if (formattedString != "") formattedString += " ";
                formattedString += duration.Minutes.ToString() + "m";
            }
            if (duration.Days > 0)
            {
                formattedString = duration.Days + "d" + formattedString;
            }
            return formattedString;
        }



        public static string TimeSpanToDaysHourMinuteLonghand(TimeSpan duration)
        {
            // Hours and days are pluralized: 2 days 1 h 5 min gives "2 days 1 hr 5 min", and a
            // whole day alone gives "1 day " with a trailing space.
            var formattedString = "";
            if (duration.Hours > 0)
            {
                formattedString += duration.Hours.ToString() + " hr";
                if (duration.Hours > 1) formattedString += "s";
            }
            if (duration.Minutes > 0)
            {
                if (formattedString != "") formattedString += " ";
                formattedString += duration.Minutes.ToString() + " min";
            }
            if (duration.Days > 0)
            {
                var daysString = duration.Days > 1 ? " days " : " day ";

                formattedString = duration.Days + daysString + formattedString;
            }
            return formattedString;
        }


        public static string TimeSpanToHourMinuteLimit(TimeSpan duration)
        {
            var formattedString = "";

            int totalHours = 0;
            // Works on the absolute value, folds days into hours and adds the sign back at the
            // end: minus 1 day 2 h 30 min gives "-26 hrs 30 min".
            var negative = duration.TotalSeconds < 0;
            if (negative)
            {
                duration = new TimeSpan(-duration.Ticks);
            }

            if (duration.Days > 0)
            {
                totalHours += (duration.Days * 24);
            }
            totalHours += duration.Hours;
            if (totalHours > 0)
            {
                formattedString += totalHours.ToString() + " hr";
                if (totalHours > 1) formattedString += "s";
            }

            if (duration.Minutes > 0)
            {
                if (formattedString != "") formattedString += " ";
                formattedString += duration.Minutes.ToString() + " min";
            }

            if (negative)
            {
                formattedString = "-" + formattedString;
            }

            // A non-negative span under one minute gives "0 min".
            if (formattedString == "")
            {
                formattedString = "0 min";
            }

            return formattedString;
        }

        public static string DailyTotal(TimeSpan duration)
        {
            var formattedString = "";

            int totalHours = 0;
            // Same sign handling and day folding as TimeSpanToHourMinuteLimit but with "h" and "m"
            // units: 90 minutes gives "1h 30m", and a non-negative span under a minute gives
            // "None".
            var negative = duration.TotalSeconds < 0;
            if (negative)
            {
                duration = new TimeSpan(-duration.Ticks);
            }

            if (duration.Days > 0)
            {
                totalHours += (duration.Days * 24);
            }
            totalHours += duration.Hours;
            if (totalHours > 0)
            {
                formattedString += totalHours.ToString() + "h";
            }

            if (duration.Minutes > 0)
            {
                if (formattedString != "") formattedString += " ";
                formattedString += duration.Minutes.ToString() + "m";
            }

            if (negative)
            {
                formattedString = "-" + formattedString;
            }

            if (formattedString == "")
            {
                formattedString = "None";
            }

            return formattedString;
        }

        public static string TimestampRange(DateTime Start, DateTime Finish)
        {

            var diff = Finish.Subtract(Start);

            // The rules are tried in order. An exact one-day span that starts in hour 0 shows only
            // the start, as M/d.
            if (diff == new TimeSpan(1, 0, 0, 0) && Start.Hour == 0)
            {
                return Start.ToString("M/d");
            }

            // Both ends on the same clock hour with zero minutes, on any dates, show the date and
            // hour with a one-letter lowercase designator, so a two-day span from midnight reads
            // "12a" at both ends.
            if (Start.Hour == Finish.Hour && Start.Minute == 0 && Finish.Minute == 0)
            {
                return Start.ToString("M/d ht").ToLower() + " - " + Finish.ToString("M/d ht").ToLower();
            }

            // Month and day are compared but the year is not; a same-day range from midnight reads
            // like "Mar 7 as of 2:30p".
            if (Start.Month == Finish.Month && Start.Day == Finish.Day && Start.Hour == 0 && Start.Minute == 0)
            {
                return Start.ToString("MMM d") + " as of " + Finish.ToString("h:mmt").ToLower();
            }

            if (Start.Month == Finish.Month && Start.Day == Finish.Day)
            {
                
                return Start.ToString("MMM d ") + Start.ToString("h:mmt").ToLower() + " - " + Finish.ToString("h:mmt").ToLower();
            }

            // Any other range shows the full date and time at both ends.
            return Start.ToString("M/d h:mmt").ToLower() + " - " + Finish.ToString("M/d h:mmt").ToLower();

        }


        public static string TimespanShortHand(TimeSpan duration)
        {
            // Returns the same shape as TimespanToDayHourMinuteShorthand; for example, 2 h 5 min
            // gives "2:05".
            var formattedString = "";
            var formattedString2 = "";
            if (duration.Hours > 0)
            {
                formattedString += duration.Hours.ToString();
                formattedString2 += duration.Hours.ToString() + "hr";
                if (duration.Hours > 1) formattedString2 += "s";
            }

            if (duration.Minutes > 0)
            {
                formattedString += ":" + duration.Minutes.ToString("00");
                if (formattedString != "") formattedString2 += " ";
                formattedString2 += duration.Minutes.ToString() + "min";
            }

            if (duration.Days > 0)
            {
                formattedString = duration.Days + "d " + formattedString;
                var daysString = duration.Days > 1 ? "days " : "day ";

                formattedString2 = duration.Days + daysString + formattedString2;
            }
            return formattedString;
        }




    }
}
