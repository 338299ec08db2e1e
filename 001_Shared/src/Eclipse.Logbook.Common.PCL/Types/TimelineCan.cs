/*
 * Marks a timeline value as a CAN entry through its setting type, and adds one rule to the base
 * validation: a tractor number must be given.
 */
using System;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// Entry storage for odometers, hours, speed, and locations
	/// </summary>
	public class TimelineCan : TimelineValueBase , IDisposable
	{
		public static string TimelineEditedMomentSettingType = "CAN";
		public static string TimelineEditedMomentPrettyName = "CAN";

		public override string RealSettingType
		{
			get { return TimelineEditedMomentSettingType; }
		}

		public override ValidationResponse Validate()
		{
			var response = base.Validate();
			// A base failure returns here, so its message is kept.
			if (!response.Successful) { return response; }
			// Null and empty fail, but a number made only of spaces passes.
			response.Successful = !string.IsNullOrEmpty(TractorNumber);
			if (!response.Successful)
				response.Information = "TractorNumber cannot be blank.";

			return response;
		}
	}
}
