/*
 * Pre-trip setting held in a Timeline<TimelinePreTrip>. It reports the setting type PRETRIP. Once
 * the base checks pass, it rejects a DriverGlobalId of 0, which makes Timeline.Add throw an
 * Exception that includes the reason text.
 */
using System;
using Eclipse.Logbook.Shared.Utility;
using SmartAssembly.Attributes;

namespace Eclipse.Logbook.Types
{
    [DoNotObfuscateType]
    public class TimelinePreTrip : TimelineValueBase, IDisposable
    {
        public static string PreTripSettingType = "PRETRIP";
        public static string PreTripPrettyName = "Pre-Trip";

        public override string RealSettingType
        {
            get { return PreTripSettingType; }
        }

        public override ValidationResponse Validate()
        {
            ValidationResponse response = base.Validate();
            if (!response.Successful) return response;

            response.Successful = DriverGlobalId != 0;
            if (!response.Successful) response.Information = "DriverGlobalId cannot be zero.";

            return response;
        }
    }
}
