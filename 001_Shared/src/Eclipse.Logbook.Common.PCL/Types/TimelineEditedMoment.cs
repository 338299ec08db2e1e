/*
 * Timeline entry of setting type "EDIT" whose Value string packs an edit timestamp and two duty
 * codes. Validation adds a nonzero DriverGlobalId check after the base checks.
 */
using System;

namespace Eclipse.Logbook.Types
{
	using Utility;
	using SQLite;

	/// <summary>
	/// Entry storage for odometers, hours, speed, and locations
	/// </summary>
	public class TimelineEditedMoment : TimelineValueBase, IDisposable
	{
		public static string TimelineEditedMomentSettingType = "EDIT";
		public static string TimelineEditedMomentPrettyName = "Live Edit Time";

		public override string RealSettingType
		{
			get { return TimelineEditedMomentSettingType; }
		}

		public override ValidationResponse Validate()
		{
			var response = base.Validate();
			if (!response.Successful) { return response; }
			response.Successful = DriverGlobalId != 0;
			if (!response.Successful)
				response.Information = "DriverGlobalId cannot be zero.";
			return response;
		}

        [Ignore]
        public DateTime TimeOfEditUtc
        {
            // Parses characters 0 to 13 with BriefTimeFormats.ToFluxTime. A Value shorter than 16
            // characters makes these getters throw ArgumentOutOfRangeException.
            get { return BriefTimeFormats.ToFluxTime(Value.Substring(0, 14)); }
        }

        [Ignore]
        public int OriginalDutyCode
        {
            // Each duty code is a single character: index 14 holds the original and index 15 the
            // new one. Convert.ToInt16 turns "3" into 3 and throws FormatException on a non-digit.
            get { return Convert.ToInt16(Value.Substring(14, 1)); }
        }

        [Ignore]
        public int NewDutyCode
        {
            get { return Convert.ToInt16(Value.Substring(15, 1)); }
        }

	}
}
