using System;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Types;
using Xunit;

namespace Eclipse.Logbook.Tests.Shared
{
    public class TimelineTests
    {
        static readonly DateTime Day = new DateTime(2024, 3, 1);

        [Fact]
        public void PilotHistoryWalksFromTheSettingInForce()
        {
            var pilots = new Timeline<TimelinePilot> { TractorNumber = "T1" };
            pilots.Set(Day.AddHours(8), "11");
            pilots.Set(Day.AddHours(9), "22");
            pilots.Set(Day.AddHours(10), "33");

            // SettingAt also sets the point that NextSetting and PriorSetting step from.
            Assert.Equal("11", pilots.SettingAt(Day.AddHours(8.5)).Value);
            Assert.Equal("22", pilots.NextSetting().Value);
            Assert.Equal("11", pilots.PriorSetting().Value);
            // Before the first setting, none is in force.
            Assert.Null(pilots.SettingAt(Day.AddHours(7)));

            // Driver 22 piloted from 09:00 until 33 took over at 10:00. Starts and Finishes are
            // static and hold the last call's result.
            Assert.True(PilotingFinder.HasPiloting(pilots, "22", Day.AddHours(8.5), Day.AddHours(12)));
            Assert.Equal(Day.AddHours(9), PilotingFinder.Starts);
            Assert.Equal(Day.AddHours(10), PilotingFinder.Finishes);
        }

        [Fact]
        public void InvalidTimelineValueIsRefused()
        {
            var pilots = new Timeline<TimelinePilot> { DriverId = 11 };
            // A timeline without a TractorNumber refuses values.
            var error = Assert.Throws<Exception>(() => pilots.Set(Day, "11"));
            Assert.Equal("Invalid PILOT record. Reason: Tractor number cannot be blank.", error.Message);

            var other = new TimelinePilot { DriverGlobalId = 22, TractorNumber = "T1", TimestampUtc = Day };
            // A record for another driver is refused and nothing is added.
            Assert.Throws<Exception>(() => pilots.Add(other));
            Assert.Equal(0, pilots.Count);
        }
    }
}
