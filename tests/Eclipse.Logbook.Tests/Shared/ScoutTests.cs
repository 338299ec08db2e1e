using System;
using Eclipse.Logbook.Scout;
using Eclipse.Logbook.Scout.SSID;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types;
using Xunit;

namespace Eclipse.Logbook.Tests.Shared
{
    public class ScoutTests
    {
        static readonly DateTime Day = new DateTime(2024, 3, 1);

        [Fact]
        public void ScoutRecordsAreWrittenAsFluxLines()
        {
            var moment = new DutyMoment(Day.AddHours(8), (int)DutyStatuses.Driving);
            var marker = new TimelineAutoDutyChangeMarker { TractorNumber = "T1", TimestampUtc = Day.AddHours(8), Value = "1001" };
            var defect = new VehicleDefect { TimestampUtc = Day.AddHours(9), ReportingDriverId = 1001, VehicleNumber = "T1", Description = "Brake light out", Status = VehicleDefectStatus.RepairNeeded };

            // Fields are fixed width: the source is 6 wide, the record type 10 and the driver 10.
            // There is no leading timestamp, and the status is written as its name.
            Assert.Equal(" |UI_EW |DUTYCH    |1001      ||A|20240301080000|DRIVING|", moment.ToScoutRecord("1001"));
            // The marker leaves the driver column blank, names the tractor and puts the driver
            // last, with no trailing bar.
            Assert.Equal("*|UI_EW |AUTODUTYS |          |T1        |A|20240301080000|1001", marker.ToScoutRecord());
            Assert.StartsWith("*|UI_EW |DEFECT    |", defect.ToScoutRecord());
        }

        [Fact]
        public void EldWifiNamesAreBuiltAndParsed()
        {
            // The truck and authority are upper-cased.
            var ssid = SsidHelper.BuildStandardSsid("t1", "dot", "1234567");
            Assert.Equal("ELD T1 - DOT #1234567", ssid);
            Assert.True(ssid.IsInstalledEldSsid());
            Assert.Equal(("T1", "DOT", "1234567"), (ssid.ParseTruckNumber(), ssid.ParseAuthority(), ssid.ParseCarrier()));
            // With an empty serial, a standard name matches on truck (ignoring case) and carrier.
            Assert.True(ssid.IsMyEld("", "t1", "1234567"));
            Assert.False(ssid.IsMyEld("", "T2", "1234567"));

            var unassigned = SsidHelper.BuildUnassignedSsid("4321");
            // An unassigned name carries only the serial. It matches on that serial, whatever
            // truck and carrier are given.
            Assert.True(unassigned.IsScout());
            Assert.Equal("4321", unassigned.ParseSerialNumber());
            Assert.True(unassigned.IsMyEld("4321", "T1", "1234567"));
            Assert.Equal("", unassigned.ParseTruckNumber());

            // Names are cut to 32 characters, the Wi-Fi SSID limit.
            Assert.Equal(32, SsidHelper.BuildStandardSsid("A-VERY-LONG-TRUCK", "DOT", "1234567890").Length);
        }
    }
}
