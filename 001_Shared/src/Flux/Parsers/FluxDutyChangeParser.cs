/*
 * Builds a FluxDutyChange from a duty change line in one of two layouts, told apart by column 6. A
 * single character there is a version marker; anything longer is the status itself, in the older
 * layout. Both layouts keep the driver id in column 4 and differ only in where the timestamp and
 * status sit.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Application.Models.DutyChanges;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux.Parsers
{
    public static class FluxDutyChangeParser
    {
        /// <summary>
        /// Create a DutyChange object from the given FluxLine.
        /// </summary>
        /// <param name="line">The line to convert.</param>
        /// <returns>DutyChange.</returns>
        public static FluxDutyChange Create(FluxLine line)
        {
            var fluxDutyChange = FluxRecordParser<FluxDutyChange>.Create(line);

            if (line.Columns.Length < 7)
            {
                throw new ArgumentException("Less than seven columns in duty change line.");
            }

            // E.g. column 6 DRIVING has length 7, so GetRecordVersion returns 0 and
            // PopulateVersion0 reads it as the status. Column 6 A selects the nine-column layout.
            // Any other single character throws.
            switch (GetRecordVersion(line))
            {
                case "0":
                    PopulateVersion0(line, fluxDutyChange);
                    break;

                case "A":
                    PopulateVersionA(line, fluxDutyChange);
                    break;

                default:
                    throw new Exception("Unknown duty change format.");
            }

            return fluxDutyChange;
        }

        private static void PopulateVersion0(FluxLine line, FluxDutyChange dutyChange)
        {
            dutyChange.DriverId = line.Columns[4].ToInt();
            // Value throws when FromFluxDate returns no value, so the line ends up as an error
            // record in FluxParser.Read.
            dutyChange.TimestampUtc = line.Columns[5].FromFluxDate().Value;
            dutyChange.DutyStatus = ToDutyStatus(line.Columns[6]);
        }

        private static void PopulateVersionA(FluxLine line, FluxDutyChange dutyChange)
        {
            if (line.Columns.Count() < 9)
            {
                throw new ArgumentException("Less than nine columns in duty change line.");
            }
            dutyChange.DriverId = line.Columns[4].ToInt();
            dutyChange.TimestampUtc = line.Columns[7].FromFluxDate().Value;
            dutyChange.DutyStatus = ToDutyStatus(line.Columns[8]);
        }

        private static string GetRecordVersion(FluxLine line)
        {
            string version = line.Columns[6];
            if (version.Length == 1)
            {
                return version;
            }
            return "0";
        }

        private static DutyStatusTypes ToDutyStatus(this string value)
        {
            // Matching ignores case; any unrecognized text, including an empty column, becomes
            // Deleted rather than an error.
            switch (value.ToUpper())
            {
                case "OFFDUTY"  : return DutyStatusTypes.OffDuty;
                case "SLEEPER"  : return DutyStatusTypes.Sleeper;
                case "DRIVING"  : return DutyStatusTypes.Driving;
                case "ONDUTY"   : return DutyStatusTypes.OnDuty;
                default         : return DutyStatusTypes.Deleted;
            }
        }
    }
}
