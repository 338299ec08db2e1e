/*
 * Timeline entry with setting type "LOCATION". Validate keeps any failed base response as is;
 * otherwise it requires a nonzero DriverGlobalId and sets an explanatory message when the check
 * fails.
 */
using System;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// Entry storage for odometers, hours, speed, and locations
	/// </summary>
	public class TimelineLocation : TimelineValueBase, IDisposable
	{
		public static string LocationSettingType = "LOCATION";
		public static string LocationPrettyName = "Location";

		public override string RealSettingType
		{
			get { return LocationSettingType; }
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
	}
}
