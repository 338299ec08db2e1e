using System;
using System.Linq;
using Eclipse.Logbook.Core.Flux;
using Eclipse.Logbook.Scout;
using Eclipse.Logbook.Scout.SSID;
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types;
using Xunit;

namespace Eclipse.Logbook.Tests.Shared
{
    public class ScoutTests
    {
        static readonly DateTime Day = new DateTime(2024, 3, 1);

        [Fact]
        public void ScoutRecordsAreReadBackFromTheEldFlux()
        {
            var moment = new DutyMoment(Day.AddHours(8), (int)DutyStatuses.Driving);
            var marker = new TimelineAutoDutyChangeMarker { TractorNumber = "T1", TimestampUtc = Day.AddHours(8), Value = "1001" };
            var defect = new VehicleDefect { TimestampUtc = Day.AddHours(9), ReportingDriverId = 1001, VehicleNumber = "T1", Description = "Brake light out", Status = VehicleDefectStatus.RepairNeeded };

            Assert.Equal(" |UI_EW |DUTYCH    |1001      ||A|20240301080000|DRIVING|", moment.ToScoutRecord("1001"));
            Assert.StartsWith("*|UI_EW |DEFECT    |", defect.ToScoutRecord());

            // The ELD stamps each committed line with its commit time
            var committed = Day.AddHours(10).ToString("yyyyMMddHHmmss") + "|";
            var eldFlux = string.Join("\r\n", new[] { moment.ToScoutRecord("1001"), marker.ToScoutRecord(), defect.ToScoutRecord() }.Select(line => committed + line));
            var flux = FluxDocumentToEobrFluxConverter.Execute(new FluxParser().Read(eldFlux), "T1");

            Assert.Equal(3, ((DutyMomentList)flux.Locate<DutyMoment>(1001, "")).Single().DutyStatus);
            Assert.Equal("1001", ((Timeline<TimelineAutoDutyChangeMarker>)flux.Locate<TimelineAutoDutyChangeMarker>(0, "T1")).SettingAt(Day.AddHours(9)).Value);
            var readDefect = ((VehicleDefectList)flux.Locate<VehicleDefect>(0, "T1")).ActiveDefects(Day.AddDays(1)).Single();
            Assert.Equal(defect.RecordHash, readDefect.RecordHash);
        }

        [Fact]
        public void EldWifiNamesAreBuiltAndParsed()
        {
            var ssid = SsidHelper.BuildStandardSsid("t1", "dot", "1234567");
            Assert.Equal("ELD T1 - DOT #1234567", ssid);
            Assert.True(ssid.IsInstalledEldSsid());
            Assert.Equal(("T1", "DOT", "1234567"), (ssid.ParseTruckNumber(), ssid.ParseAuthority(), ssid.ParseCarrier()));
            Assert.True(ssid.IsMyEld("", "t1", "1234567"));
            Assert.False(ssid.IsMyEld("", "T2", "1234567"));

            var unassigned = SsidHelper.BuildUnassignedSsid("4321");
            Assert.True(unassigned.IsScout());
            Assert.Equal("4321", unassigned.ParseSerialNumber());
            Assert.True(unassigned.IsMyEld("4321", "T1", "1234567"));
            Assert.Equal("", unassigned.ParseTruckNumber());

            Assert.Equal(32, SsidHelper.BuildStandardSsid("A-VERY-LONG-TRUCK", "DOT", "1234567890").Length);
        }
    }
}
