using System;
using Eclipse.Logbook.Types.Utility;
using Xunit;

namespace Eclipse.Logbook.Tests.Shared
{
    public class TimeTests
    {
        [Fact]
        public void LocalTimeFollowsTheZonesDaylightSaving()
        {
            // The night clocks fall back (2023-11-05): only zones with daylight saving repeat 1 AM
            var fallBack = new DateTime(2023, 11, 5, 8, 30, 0);
            // Arizona keeps UTC-7 all year, so 08:30 UTC is 01:30 on either side of the change.
            Assert.Equal(new DateTime(2023, 11, 5, 1, 30, 0), TimeLocalizer.UtcToLocal("Arizona", fallBack));
            Assert.Equal(new DateTime(2023, 11, 5, 1, 30, 0), TimeLocalizer.UtcToLocal("Utc", fallBack.AddHours(-7)));
            // 06:30 UTC falls after Eastern falls back, so this is the second 01:30, at UTC-5.
            Assert.Equal(new DateTime(2023, 11, 5, 1, 30, 0), TimeLocalizer.UtcToLocal("Eastern", new DateTime(2023, 11, 5, 6, 30, 0)));
            // In July, Eastern is UTC-4.
            Assert.Equal(new DateTime(2023, 7, 1, 8, 0, 0), TimeLocalizer.LocalToUtc("Eastern", new DateTime(2023, 7, 1, 4, 0, 0)));
        }
    }
}
