/*
 * Holds the header elements of an ELD output file and renders them as seven CSV lines. The driver,
 * co-driver, vehicle, carrier, shipping/exemption, current-state and ELD groups each become one
 * line. Each line is built with FmcsaStringExtensions.JoinFields and then passed through
 * WithLineDataCheck. The constructor gives defaults to the settings a caller may never set, so a
 * header filled only with names and numbers still renders every element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Eclipse.Logbook.Core.FmcsaTranslator.Domain;
using Eclipse.Logbook.Core.FmcsaTranslator.Extensions;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Output.DocumentSections
{
    /// <summary>
    /// The header segment (4.8.2.1.1): seven lines of current or non-varying elements.
    /// </summary>
    public class FmcsaHeader
    {
        /// <summary>
        /// Defaults: eight-day multiday basis, a period starting time of "000000" (midnight in the
        /// HHmmss shape that CurrentTimestamp also uses) and a normal, non-exempt driver
        /// configuration.
        /// </summary>
        public FmcsaHeader()
        {
            MultidayBasis = FmcsaMultidayBasis.EightDay;
            PeriodStartingTime = "000000";
            ExemptDriverConfiguration = FmcsaExemptDriverConfiguration.Normal;
        }

        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string EldUsername { get; set; }
        public string DriversLicenseIssuingState { get; set; }
        public string DriversLicenseNumber { get; set; }

        public string CoDriverLastName { get; set; }
        public string CoDriverFirstName { get; set; }
        public string CoDriverEldUsername { get; set; }

        public string PowerUnitNumber { get; set; }
        public string Vin { get; set; }
        public string TrailerNumbers { get; set; }

        public string CarrierUsdotNumber { get; set; }
        public string CarrierName { get; set; }
        /// <summary>
        /// Written to the file as its integer enum value, not its name.
        /// </summary>
        public FmcsaMultidayBasis MultidayBasis { get; set; }
        public string PeriodStartingTime { get; set; }
        /// <summary>
        /// Rendered with the invariant format "00": 5 becomes "05" and -5 becomes "-05".
        /// </summary>
        public int TimeZoneOffsetFromUtc { get; set; }

        public string ShippingDocumentNumber { get; set; }
        /// <summary>
        /// Only Exempt renders as "E"; every other value renders as "0".
        /// </summary>
        public FmcsaExemptDriverConfiguration ExemptDriverConfiguration { get; set; }

        /// <summary>
        /// The time of the file, at the driver's home terminal.
        /// </summary>
        public DateTime CurrentTimestamp { get; set; }
        public string CurrentLatitude { get; set; }
        public string CurrentLongitude { get; set; }
        public string CurrentVehicleMiles { get; set; }
        public string CurrentEngineHours { get; set; }

        public string EldRegistrationId { get; set; }
        public string EldIdentifier { get; set; }
        public string EldAuthenticationValue { get; set; }
        public string OutputFileComment { get; set; }

        /// <summary>
        /// The list order is the order of the header lines in the file, so reordering the entries
        /// changes the output. The current date and time are both cut from CurrentTimestamp, as
        /// MMddyy and HHmmss, so a time of 14:05:09 renders as "140509".
        /// </summary>
        public List<string> ToCsv()
        {
            var lines = new List<string>
            {
                FmcsaStringExtensions.JoinFields(LastName, FirstName, EldUsername, DriversLicenseIssuingState, DriversLicenseNumber),
                FmcsaStringExtensions.JoinFields(CoDriverLastName, CoDriverFirstName, CoDriverEldUsername),
                FmcsaStringExtensions.JoinFields(PowerUnitNumber, Vin, TrailerNumbers),
                FmcsaStringExtensions.JoinFields(CarrierUsdotNumber, CarrierName, (int)MultidayBasis, PeriodStartingTime, TimeZoneOffsetFromUtc.ToString("00", CultureInfo.InvariantCulture)),
                FmcsaStringExtensions.JoinFields(ShippingDocumentNumber, ExemptDriverConfiguration == FmcsaExemptDriverConfiguration.Exempt ? "E" : "0"),
                FmcsaStringExtensions.JoinFields(CurrentTimestamp.ToString("MMddyy", CultureInfo.InvariantCulture), CurrentTimestamp.ToString("HHmmss", CultureInfo.InvariantCulture), CurrentLatitude, CurrentLongitude, CurrentVehicleMiles, CurrentEngineHours),
                FmcsaStringExtensions.JoinFields(EldRegistrationId, EldIdentifier, EldAuthenticationValue, OutputFileComment)
            };

            // The check step runs after each line is fully joined, so its value covers every
            // element of that line; ConvertAll returns a new list and leaves the joined lines
            // unchanged.
            return lines.ConvertAll(line => line.WithLineDataCheck());
        }
    }
}
