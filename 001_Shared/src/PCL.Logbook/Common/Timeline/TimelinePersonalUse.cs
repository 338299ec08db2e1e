/*
 * Personal-use setting held in a Timeline<TimelinePersonalUse>. It reports the setting type
 * PERSONAL. After the base Validate succeeds, it fails validation when TractorNumber is null or
 * empty, which makes Timeline.Add throw with "Tractor number cannot be blank."
 */
using System;
using Eclipse.Logbook.Shared.Utility;
using SmartAssembly.Attributes;

namespace Eclipse.Logbook.Types
{
    [DoNotObfuscateType]
    public class TimelinePersonalUse : TimelineValueBase, IDisposable
    {
        public static string PersonalUseSettingType = "PERSONAL";
        public static string PersonalUsePrettyName = "Personal Use";

        public override string RealSettingType
        {
            get { return PersonalUseSettingType; }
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
