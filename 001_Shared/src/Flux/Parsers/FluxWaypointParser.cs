using System;
using System.Linq;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux.Parsers
{
    /// <summary>
    /// Waypoints are a location related event such as a refuel, engine on, stop, ped sched,
    /// or a location log. No other event types write to the odometer. Beginning Jan 7 2014
    /// 0.1 miles will be truncated to 0 miles since language requires us to record ELDs in
    /// whole miles. That is, an odometer value of 10000 or 10060 should be considered 10000.
    /// As such we chop off the tenths place here while parsing a waypoint.
    /// </summary>
    public static class FluxWaypointParser
    {
        /// <summary>
        /// A positive longitude is flipped to negative, e.g. 97.5 becomes -97.5.
        /// </summary>
        public static FluxWaypoint Create(FluxLine line)
        {
            var waypoint = FluxRecordParser<FluxWaypoint>.Create(line);

            if (line.Columns.Count() < 7)
            {
                throw new ArgumentException("Less than seven columns in waypoint line.");
            }

            waypoint.Latitude = line.Columns[4].ToDouble();
            waypoint.Longitude = line.Columns[5].ToDouble();

            // CFIELDS says this should always be negative? but this fixes em so it's all good.
            if (waypoint.Longitude > 0) { waypoint.Longitude = -waypoint.Longitude; }

            // Converts the raw bus odometer text to miles.
            waypoint.Odometer = EngineBus.BusOdometerToMiles(line.Columns[6]);

            // Crude check to see if this is an engine hours - if so can be blank, so check count first
            if (line.Columns.Length >= 8 && IsEngineHours(line.Columns[7]))
            {
                // if engine hours, we get the line with 8 and 9 columns
                if (line.Columns.Count() >= 8)
                {
                    waypoint.EngineHours = EngineBus.RawValueToEngineHours(line.Columns[7]);
                }
            }
            // If not, it's either a tractor number or we need to peek at the next col for it
            else
            {
                // When column 7 is not engine hours, it is taken as the tractor, or empty if the
                // column is missing.
                waypoint.Tractor = line.Columns.Length >= 8 ? line.Columns[7] : "";
            }

            // Next, if we don't already have a tractor, we check the next col
            if ((((line.Columns.Count() >= 9)) && ((!string.IsNullOrEmpty(line.Columns[8]))) && !line.Columns[8].StartsWith("#")))
            {
                // A non-empty column 8 that is not the "#" sequence tag overrides any tractor
                // taken from column 7.
                waypoint.Tractor = line.Columns[8];
            }

            return waypoint;
        }

        /// <summary>
        /// Engine hours are recognised by shape alone: 10 characters with a space at index 8 and
        /// "A" at index 9, e.g. "00012345 A".
        /// </summary>
        private static bool IsEngineHours(string text)
        {
            var isEh = text.Length == 10;

            if (isEh) { isEh = (text[8] == ' '); }
            if (isEh) { isEh = (text[9] == 'A'); }

            return isEh;
        }
    }
}
