/*
 * A timeline value of setting type "LOGIN" whose validation adds one rule to the base checks: the
 * driver global id must be non-zero.
 */
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Shared.Validation.Types
{
    public class TimelineLogin : TimelineValueBase
    {
        public static string TimelineEditedMomentSettingType = "LOGIN";
        public static string TimelineEditedMomentPrettyName  = "Login or Logout";
        public override string RealSettingType
        {
            get
            {
                return TimelineEditedMomentSettingType;
            }
        }

        /// <summary>
        /// A failing base response is returned untouched, so its message stands; only a passing one
        /// is reused and overwritten by the id check.
        /// </summary>
        public override ValidationResponse Validate()
        {
            var response = base.Validate();
            if(!response.Successful)
            {
                return response;
            }

            response.Successful = DriverGlobalId != 0;
            if (!response.Successful)
            {
                response.Information = "DriverGlobalId cannot be zero.";
            }

            return response;
        }
    }
}
