/*
 * Timeline value whose setting type comes from FluxConstants.AUTODUTYMARKER; it adds no validation
 * rule of its own.
 */
using Eclipse.Logbook.Types;
using System;

namespace Eclipse.Logbook.Shared.Validation.Types
{
    public class TimelineAutoDutyChangeMarker : TimelineValueBase, IDisposable 
    {
        public static String TimelineEditedMomentSettingType = Flux.FluxConstants.AUTODUTYMARKER;
        public static String TimelineEditedMomentPrettyName  = "Auto Duty Change Marker";
        public override string RealSettingType
        {
            get
            {
                return TimelineEditedMomentSettingType;
            }
        }

        /// <summary>
        /// Delegates entirely to the base, so any marker that passes the base checks is accepted.
        /// </summary>
        public override ValidationResponse Validate()
        {
            return base.Validate();
        }
    }
}
