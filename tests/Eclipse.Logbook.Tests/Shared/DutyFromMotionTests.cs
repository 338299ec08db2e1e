using System;
using System.Linq;
using Eclipse.Logbook.Core;
using Xunit;

namespace Eclipse.Logbook.Tests.Shared
{
    public class DutyFromMotionTests
    {
        static readonly DateTime Day = new DateTime(2024, 3, 1);

        [Fact]
        public void MovingBecomesDrivingThenOnDuty()
        {
            // As DataLoadService feeds the waypoints of the driver's pilot time
            var moving = new MovingSegmentor2 { MergeThreshold = TimeSpan.FromMinutes(1) };
            // The waypoints run from 600 to 610 and from 613 to 620. The three-minute stop is
            // shorter than NonMovingTimeForNewDrivingSegment (5), so the driving is one span.
            moving.AdjustMovingSegments(Day.AddMinutes(600), true, 40.0, -75.0);
            moving.AdjustMovingSegments(Day.AddMinutes(605), true, 40.05, -75.0);
            moving.AdjustMovingSegments(Day.AddMinutes(610), false, 40.1, -75.0);
            // a short stop, then more driving: one duty segment
            moving.AdjustMovingSegments(Day.AddMinutes(613), true, 40.1, -75.0);
            moving.AdjustMovingSegments(Day.AddMinutes(620), false, 40.2, -75.0);
            // moving within a yard: no driving
            moving.AdjustMovingSegments(Day.AddMinutes(700), true, 40.2, -75.0);
            moving.AdjustMovingSegments(Day.AddMinutes(701), false, 40.2001, -75.0);

            var duties = new DutyManager2 { MicroDrivingRadius = 0.25, NonMovingTimeForNewDrivingSegment = TimeSpan.FromMinutes(5) };
            duties.ConvertMovingSegmentsToDutyChanges(moving.Segments);

            // There are three moving segments but only two moments. Driving (3) starts at 600 and
            // on duty (4) starts at 621, one minute past the last stop.
            Assert.Equal(3, moving.Segments.Count);
            Assert.Equal(new[] { (Day.AddMinutes(600), 3), (Day.AddMinutes(621), 4) },
                duties.DutyMoments.Select(m => (m.TimestampUtc, m.DutyStatus)));
        }
    }
}
