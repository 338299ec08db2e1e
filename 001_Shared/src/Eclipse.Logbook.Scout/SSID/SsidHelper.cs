/*
 * Builds and parses ELD SSID strings: installed units use "ELD <truck> - <authority> #<carrier>"
 * cut to 32 characters, and unassigned units use "ELD Serial #<serial>". The Is* checks recognise
 * these forms, the Parse* methods pull fields back out and return an empty string on a mismatch,
 * and IsMyEld combines both to match an SSID to a truck or a serial number.
 */
using System;
namespace Eclipse.Logbook.Scout.SSID
{
    public static class SsidHelper
    {
        public static string Truncate(this string value, int maxLength)
        {
            if (string.IsNullOrEmpty(value)) return value;
            // Null or empty input is returned unchanged.
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        public static string BuildUnassignedSsid(string deviceSerialNumber)
        {
            return "ELD Serial #" + deviceSerialNumber;
        }

        public static string BuildStandardSsid(string truckNumber, string regulatoryAuthority, string carrierPublicNumber)
        {
            if (truckNumber == null || regulatoryAuthority == null || carrierPublicNumber == null)
                return null;

            // Example: "t12", "us", "123" gives "ELD T12 - US #123".
            return ("ELD " + truckNumber.ToUpper() + " - " + regulatoryAuthority.ToUpper() + " #" + carrierPublicNumber.ToUpper()).Truncate(32);
        }

        static bool hasExactlyOne(this string str, string substring)
        {
            int first = str.IndexOf(substring);
            if (first < 0)
                return false;
            int last = str.LastIndexOf(substring);
            return first == last;
        }

        public static bool IsScout(this string ssid)
        {
            if (ssid == null)
                return false;

            return ssid.ToUpper().StartsWith("EOBR") || ssid.ToUpper().StartsWith("ELD");
        }

        public static bool IsUnassignedEldSsid(this string ssid)
        {
            return ssid.ToUpper().StartsWith("ELD SERIAL #");
        }

        public static bool IsInstalledEldSsid(this string ssid)
        {
            // Needs the "ELD " prefix, exactly one " - " and one " #", and at least 11 characters.
            return ssid.ToUpper().StartsWith("ELD ")
                && ssid.hasExactlyOne(" - ")
                && ssid.hasExactlyOne(" #")
                && ssid.Length >= 11;
        }

        public static bool IsMyEld(this string ssid, string truckNumber)
        {
            if (ssid == "SoftWifi") return true;
            // The "SoftWifi" name always matches; otherwise the truck numbers are compared
            // ignoring case.
            return ssid.IsInstalledEldSsid() && string.Equals(ssid.ParseTruckNumber(), truckNumber, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsMyEld(this string ssid, string serialNumber, string truckNumber, string carrierPublicNumber)
        {
            if (ssid == "SoftWifi") return true;

            if (ssid.IsInstalledEldSsid())
            {
                // The carrier parsed from the SSID only has to be a prefix of the given carrier
                // number, so one cut short by the 32-character limit still matches.
                return string.Equals(ssid.ParseTruckNumber(), truckNumber, StringComparison.OrdinalIgnoreCase) &&
                       carrierPublicNumber.ToUpper().StartsWith(ssid.ParseCarrier().ToUpper());
            }

            return ssid.IsUnassignedEldSsid() && string.Equals(ssid.ParseSerialNumber(), serialNumber, StringComparison.OrdinalIgnoreCase);
        }

        public static string ParseTruckNumber(this string ssid)
        {
            if (!ssid.IsInstalledEldSsid()) return "";
            int index = ssid.IndexOf(" - ");
            // Takes the text between the 4-character "ELD " prefix and the first " - ", which is
            // "T12" for "ELD T12 - US #123".
            return ssid.Substring(4, index - 4);
        }

        public static string ParseCarrier(this string ssid)
        {
            if (!ssid.IsInstalledEldSsid()) return "";
            int index = ssid.IndexOf(" #");
            return ssid.Substring(index + 2).TrimEnd();
        }

        public static string ParseAuthority(this string ssid)
        {
            if (!ssid.IsInstalledEldSsid()) return "";
            int index0 = ssid.IndexOf(" - ") + 3;
            int index1 = ssid.IndexOf(" #");
            // Takes the text between " - " and " #", such as "US".
            return ssid.Substring(index0, index1 - index0);
        }

        public static string ParseSerialNumber(this string ssid)
        {
            if (!ssid.IsUnassignedEldSsid()) return "";
            int index = ssid.IndexOf(" #");
            // Takes everything after the first " #", which is the serial in "ELD Serial
            // #<serial>".
            return ssid.Substring(index + 2);
        }
    }
}
