/*
 * Post-trip setting held in a Timeline<TimelinePostTrip>. It reports the setting type POSTTRIP.
 * After the base Validate succeeds, it also fails validation when DriverGlobalId is 0, and a
 * failed validation makes Timeline.Add throw with the message "DriverGlobalId cannot be zero."
 */
using System;
using Eclipse.Logbook.Shared.Utility;
using SmartAssembly.Attributes;

namespace Eclipse.Logbook.Types
{
    [DoNotObfuscateType]
    public class TimelinePostTrip : TimelineValueBase, IDisposable
    {
        public static string PostTripSettingType = "POSTTRIP";
        public static string PostTripPrettyName = "Post-Trip";

        public override string RealSettingType
        {
            get { return PostTripSettingType; }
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
