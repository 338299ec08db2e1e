/*
 * Timeline entry with setting type "JURIS". Validate returns a failed base response unchanged;
 * otherwise it fails with a message when DriverGlobalId is zero.
 */
using System;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// Entry storage for odometers, hours, speed, and locations
	/// </summary>
	public class TimelineJurisdiction : TimelineValueBase, IDisposable
	{
		public static string JurisdictionSettingType = "JURIS";
		public static string CodriverPrettyName = "Jurisdiction";

		/// <summary>
		/// Reads the static field on each call, so the reported type follows that field's current
		/// value.
		/// </summary>
		public override string RealSettingType
		{
			get { return JurisdictionSettingType; }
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
