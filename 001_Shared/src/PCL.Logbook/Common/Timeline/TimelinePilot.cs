/*
 * Pilot setting held in a Timeline<TimelinePilot>. It reports the setting type PILOT. Once the
 * base checks pass, it rejects a null or empty TractorNumber, so Timeline.Add and Set throw for a
 * pilot record that has no tractor.
 */
using System;
using Eclipse.Logbook.Shared.Utility;
using SmartAssembly.Attributes;

namespace Eclipse.Logbook.Types
{
    [DoNotObfuscateType]
    public class TimelinePilot : TimelineValueBase, IDisposable
    {
        public static string PilotSettingType = "PILOT";
        public static string PilotPrettyName = "Pilot";

        public override string RealSettingType
        {
            get { return PilotSettingType; }
        }

        public override ValidationResponse Validate()
        {
            ValidationResponse response = base.Validate();
            if (!response.Successful) return response;

            response.Successful = !String.IsNullOrEmpty(TractorNumber);
            if (!response.Successful) response.Information = "Tractor number cannot be blank.";

            return response;
        }
    }
}
