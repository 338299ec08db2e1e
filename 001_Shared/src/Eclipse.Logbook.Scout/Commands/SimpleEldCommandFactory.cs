/*
 * Builds each ELD command as a keyword followed by '|'-separated arguments. It can also read a
 * command's keyword back to give the command a readable description. Times and numbers are
 * formatted with the invariant culture, so the text does not change with the device's locale.
 */
using System;
using System.Globalization;

namespace Eclipse.Logbook.Scout.Commands
{
    /// <summary>
    /// Builds the one-line commands posted to the ELD's cmd.htm: a keyword, then its arguments, joined by '|'.
    /// </summary>
    public static class SimpleEldCommandFactory
    {
        public static string Bye()
        {
            return "bye";
        }

        public static string Truck(string truckNumber)
        {
            // A null truck number gives just "truck|".
            return "truck|" + truckNumber;
        }

        public static string Keys(string ein, string min, string mdn)
        {
            return "keys|" + ein + "|" + min + "|" + mdn;
        }

        public static string Integrity(bool enabled)
        {
            return "integrity|" + (enabled ? "1" : "0");
        }

        public static string RequestFluxOnOrAfter(DateTime timestampUtc)
        {
            // Writes year, month, day, hour (00-23), minute and second as 14 digits. The value is
            // written as given, with no conversion to UTC.
            return "history|" + timestampUtc.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
        }

        public static string RequestFluxForServer()
        {
            return "server";
        }

        public static string SetAuditAlarms(int drivingMinutes, int shiftMinutes, int egregiousMinutes, int warningMinutes, int pilotDriverId)
        {
            // For example, arguments 660, 840, 0, 30 and 7 give audit|660|840|0|30|7.
            return string.Format(CultureInfo.InvariantCulture, "audit|{0}|{1}|{2}|{3}|{4}", drivingMinutes, shiftMinutes, egregiousMinutes, warningMinutes, pilotDriverId);
        }

        public static string SetPersonalUseAlarms(int minutesUntilDrivingMustStart, int unmovingMinutesToEnd, int maxMinutesAllowedOrZeroForInfinite)
        {
            return string.Format(CultureInfo.InvariantCulture, "personal|{0}|{1}|{2}", minutesUntilDrivingMustStart, unmovingMinutesToEnd, maxMinutesAllowedOrZeroForInfinite);
        }

        public static string KeywordForCommand(string command)
        {
            // Takes the text before the first '|', trimmed and lower-cased; null gives an empty
            // keyword. For example, " Truck |T1" gives "truck".
            return (command ?? "").Split('|')[0].Trim().ToLower();
        }

        public static string DescriptionForCommand(string command)
        {
            // Matching ignores case because it goes through KeywordForCommand. An unknown keyword
            // returns the whole command unchanged, and null returns null.
            switch (KeywordForCommand(command))
            {
                case "bye": return "Say goodbye to the ELD";
                case "truck": return "Set the ELD's truck";
                case "keys": return "Set the modem keys";
                case "integrity": return "Set the ELD's integrity check";
                case "history": return "Request the ELD's history";
                case "server": return "Request the ELD's data for the server";
                case "audit": return "Set the ELD's audit alarms";
                case "personal": return "Set the ELD's personal use alarms";
                case "ssid": return "Set the ELD's Wi-Fi name";
                case "config": return "Configure the ELD";
                default: return command;
            }
        }
    }
}
