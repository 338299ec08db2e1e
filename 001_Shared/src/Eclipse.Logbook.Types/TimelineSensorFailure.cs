/*
 * Sensor-failure setting held in a Timeline<TimelineSensorFailure>. It reports the setting type
 * SENSORFAIL. After the base Validate succeeds, it rejects a null or empty TractorNumber, so
 * Timeline.Add throws for a record or a Set call that has no tractor.
 */
using System;
using Eclipse.Logbook.Shared.Utility;
using SmartAssembly.Attributes;

namespace Eclipse.Logbook.Types
{
    [DoNotObfuscateType]
    public class TimelineSensorFailure : TimelineValueBase, IDisposable
    {
        public static string SensorFailureSettingType = "SENSORFAIL";
        public static string SensorFailurePrettyName = "Sensor Failure";

        public override string RealSettingType
        {
            get { return SensorFailureSettingType; }
        }

        public override ValidationResponse Validate()
        {
            ValidationResponse response = base.Validate();
            if (!response.Successful) return response;

            response.Successful = !String.IsNullOrEmpty(TractorNumber);
            if (!response.Successful) response.Information = "TruckNumber cannot be blank.";

            return response;
        }
    }
}
