/*
 * Encodes and decodes odometer and engine-hour readings in engine-bus text: eight hex digits, a
 * separator, then a one-letter bus code. Code "7" counts tenths of a mile, "C" eighths of a
 * kilometre, "H" two-hundredths of a kilometre, and "A" twentieths of an hour. Distances are
 * passed through miles using a factor of 1.60934 km per mile.
 */
using System;

namespace Eclipse.Logbook.Shared.Utility
{
    public static class EngineBus
    {
        private const double kilometersPerMile = 1.60934; // or is 1.609344
        private const double ticksPerKilometerOnStandardCanBus = 8;
        private const double ticksPerKilometerOnHiResCanBus = 200;
        private const double ticksPerMileOnJ1708Bus = 10; // aka tenths of a mile
        private const double ticksPerHour = 20;

        public static string KilometersToEngineBus(this double kilometers, string busCode)
        {
            // Converts to miles first, and MilesToEngineBus multiplies back for the CAN codes, so
            // kilometre input makes a round trip through the factor.
            return MilesToEngineBus(kilometers / kilometersPerMile, busCode);
        }

        public static string MilesToEngineBus(this double miles, string busCode)
        {
            var kilometers = miles * kilometersPerMile;
            switch (busCode)
            {
                // Example: 12.34 miles on code "7" gives 123.4 ticks, rounded to 123, giving
                // "0000007B 7". Math.Round uses banker's rounding, so exact halves go to the even
                // value.
                case "7": return (((int)Math.Round(miles * ticksPerMileOnJ1708Bus, 0)).ToString("X8") + " " + busCode);
                // Example: 10 miles is 16.0934 km, times 8 is 128.7472, rounded to 129, giving
                // "00000081 C".
                case "C": return (((int)Math.Round(kilometers * ticksPerKilometerOnStandardCanBus, 0)).ToString("X8") + " " + busCode);
                case "H": return (((int)Math.Round(kilometers * ticksPerKilometerOnHiResCanBus, 0)).ToString("X8") + " " + busCode);
                default: throw new Exception(string.Format("Invalid engine-bus code: [{0}]", busCode));
            }
        }

        public static double? BusOdometerToKilometers(this string value)
        {
            var miles = BusOdometerToMiles(value);
            return miles == null ? null : miles * kilometersPerMile;
        }

        public static double? BusOdometerToMiles(this string value)
        {
            var busCode = "";
            var hex = "";
            // The 10-character form reads hex from the first eight characters and the code from
            // the tenth; the ninth, the separator, is not checked. The 7-character form is read as
            // seven hex digits on standard CAN. Any other length returns null.
            switch (value.Length)
            {
                case 10:
                    busCode = value.Substring(9, 1);
                    hex = value.Substring(0, 8);
                    break;
                case 7:
                    hex = "0" + value.Substring(0, 7);
                    busCode = "C";
                    break;
                default:
                    return null;
            }
            double? miles = null;
            var longValue = hex.TryParseHex();
            if (longValue != null)
            {
                switch (busCode)
                {
                    case "C":
                    case "H":
                        var kilometers = (busCode == "C")
                            ? Convert.ToDouble(longValue.Value) / ticksPerKilometerOnStandardCanBus
                            : Convert.ToDouble(longValue.Value) / ticksPerKilometerOnHiResCanBus;
                        // CAN readings are rounded to 0.1 mile. "00000081 C" gives 129/8 = 16.125
                        // km, which is 10.0196 miles, rounded to 10.0.
                        miles = Math.Round((kilometers / kilometersPerMile), 1);
                        break;

                    case "7":
                        // J1708 ticks are rounded to whole miles, so 123 ticks gives 12. An
                        // unknown code with valid hex leaves miles null.
                        miles = Math.Round(Convert.ToDouble(longValue.Value) / ticksPerMileOnJ1708Bus);
                        break;
                }
            }
            return miles;
        }

        public static decimal? RawValueToEngineHours(this string value)
        {
            // raw engine hours are in 'hours*20' = encoded as 'Ticks'
            var busCode = "";
            var hex = "";
            switch (value.Length)
            {
                case 10:
                    busCode = value.Substring(9, 1);
                    hex = value.Substring(0, 8);
                    break;
                default:
                    return null;
            }
            double? hours = null;
            var longValue = hex.TryParseHex();
            if (longValue == null) return null;
            switch (busCode)
            {
                // Example: "000000C8 A" gives 200 / 20 = 10 hours. Only code A sets hours.
                case "A": hours = longValue / ticksPerHour; break;
            }
            // For other codes hours is still null; Convert.ToDecimal receives it as a null object
            // and returns 0, so those readings yield 0 rather than null.
            return Convert.ToDecimal(hours);
        }
    }
}
