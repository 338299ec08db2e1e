/*
 * Timeline entry with setting type "PERS_REQ". Validate passes a base failure through untouched;
 * after that, a zero DriverGlobalId marks the response unsuccessful with a message.
 */
using System;

namespace Eclipse.Logbook.Types
{
	using SQLite;

	/// <summary>
	/// Entry storage for odometers, hours, speed, and locations
	/// </summary>
	public class TimelinePersonalUseRequest : TimelineValueBase, IDisposable
	{
		public static string PersonalUseRequestSettingType = "PERS_REQ";
		public static string PersonalUseRequestPrettyName = "Personal Use";

		public override string RealSettingType
		{
			get { return PersonalUseRequestSettingType; }
		}


		public override ValidationResponse Validate()
		{
			// Base checks run first so their failure message is not replaced by the driver check.
			var response = base.Validate();
			if (!response.Successful) { return response; }
			response.Successful = DriverGlobalId != 0;
			if (!response.Successful)
				response.Information = "DriverGlobalId cannot be zero.";
			return response;
		}

	}
}
