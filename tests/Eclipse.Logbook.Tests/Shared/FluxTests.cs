using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Core.Flux;
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types;
using Xunit;

namespace Eclipse.Logbook.Tests.Shared
{
    public class FluxTests
    {
        internal const string Flux =
            "| |EOBR|ECLIPSE|4321|00:11:22:33:44:55|ELD T1 - DOT #1234|3|\r\n" +
            "20240301080000| |UI_EW|TRACTOR|1001||A|20240301075500|T1|\r\n" +
            "20240301080100| |UI_EW|DUTYCH|1001||A|20240301080000|ONDUTY|\r\n" +
            "20240301081000| |UI_EW|DUTYCH|1001||A|20240301081000|DRIVING|\r\n" +
            "20240301081500| |EOBR|MOVING|40.1|75.25||T1|\r\n" +
            "20240301082000| |EOBR|STOPPED|40.2|-75.3||T1|\r\n" +
            "20240301082100|*|UI_EW|DEFECT|abc|A|20240301082000|1001|T1|0|Brake light out|\r\n" +
            "20240301082100|*|UI_EW |AUTODUTYS |          |T1        |A|20240301080000|1001\r\n" +
            "20240301083000| |EOBR|REBOOT|1|T1|50|\r\n" +
            "20240301090000|>|MASTER|SUBMIT|A|20240301085900|20240315085900|4321|SIGNATURE|\r\n";

        /// <summary>The flux with the SIG line that closes an ELD's file: the SHA-256 (hex) of the lines before it and the key.</summary>
        internal static string Signed(string flux, string key)
        {
            return flux + "| |EOBR  |SIG  |" + Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(flux + key))) + "|";
        }

        [Fact]
        public void FluxFileParsedAndConvertedReadsBack()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-CA");
            try
            {
                var document = new FluxParser().Read(Flux);
                Assert.False(document.HasErrors);
                Assert.Equal(4321, document.GetDeviceSerialNumber());
                Assert.Equal(new DateTime(2024, 3, 15, 8, 59, 0), document.LatestSubmit.NextRequiredSubmitUtc);

                // A tractor's file, as EobrFluxRepository.GetTractorHistory converts it
                var flux = FluxDocumentToEobrFluxConverter.Execute(document, "T1");

                var moments = (DutyMomentList)flux.Locate<DutyMoment>(1001, "");
                Assert.Equal(new[] { 4, 3 }, moments.Select(m => m.DutyStatus));
                Assert.Equal(new DateTime(2024, 3, 1, 8, 10, 0), moments.LatestGridTimeThatsCommitted);
                Assert.Equal("T1", ((Timeline<TimelineTractor>)flux.Locate<TimelineTractor>(1001, "T1")).LastSetting().Value);
                Assert.Equal("1001", ((Timeline<TimelineAutoDutyChangeMarker>)flux.Locate<TimelineAutoDutyChangeMarker>(0, "T1")).LastSetting().Value);

                var waypoints = ((Trail)flux.Locate<Breadcrumb>(0, "T1")).ToList();
                Assert.Equal(2, waypoints.Count);
                Assert.Equal(40.1, waypoints[0].Latitude);
                Assert.Equal(-75.25, waypoints[0].Longitude);
                Assert.True(waypoints[0].IsMoving);
                Assert.False(waypoints[1].IsMoving);

                var defects = (VehicleDefectList)flux.Locate<VehicleDefect>(0, "T1");
                Assert.Equal("Brake light out", defects.ActiveDefects(new DateTime(2024, 3, 2)).Single().Description);

                Assert.Equal(1, flux.Locate<TimelineReboot>(0, "T1").Count);
                Assert.Equal(4321, flux.TractorContainer("T1").DeviceSerialNumber);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void InvalidFluxIsRejectedOrMarked()
        {
            var parser = new FluxParser();
            Assert.True(parser.IsValidFluxFile("", "key"));
            Assert.False(parser.IsValidFluxFile("20240301080100| |UI_EW|DUTYCH|1001|", "key"));
            Assert.True(parser.IsValidFluxFile(Signed(Flux, "key"), "key"));
            Assert.False(parser.IsValidFluxFile(Signed(Flux, "key").Replace("|ONDUTY|", "|OFFDUTY|"), "key"));
            Assert.False(parser.IsValidFluxFile(Signed(Flux, "another key"), "key"));

            var document = parser.Read("20240301080100| |UI_EW|DUTYCH|1001|\r\nnot a flux line\r\n");
            Assert.Equal(2, document.RecordsWithErrors.Count);
            Assert.Equal("Less than seven columns in duty change line.", document.RecordsWithErrors[0].ErrorDescription);
            Assert.Equal("Unknown record type.", document.RecordsWithErrors[1].ErrorDescription);
        }

        [Fact]
        public void ATruckStillMovingAtItsLastWaypointCountsItsMilesToThere()
        {
            // Stopped the evening before, moving from 12:30Z and still moving at 14:30Z, 120 miles on (J1708 tenths: 124F80 = 120000.0, 125430 = 120120.0)
            var document = new FluxParser().Read(
                "20240304200000| |EOBR|STOPPED|40.10|-75.25|00124F80 7|T12|\r\n" +
                "20240305123000| |EOBR|MOVING|40.10|-75.25|00124F80 7|T12|\r\n" +
                "20240305143000| |EOBR|MOVING|40.70|-74.00|00125430 7|T12|\r\n");
            var trail = (Trail)FluxDocumentToEobrFluxConverter.Execute(document, "T12").Locate<Breadcrumb>(0, "T12");

            // The day's miles as the day review takes them (HomeScreenController: the day's start to now)
            Assert.Equal(120, trail.DistanceBetween(new DateTime(2024, 3, 5, 5, 0, 0), new DateTime(2024, 3, 5, 15, 0, 0)).OdometerMiles, 1);
        }
    }
}
