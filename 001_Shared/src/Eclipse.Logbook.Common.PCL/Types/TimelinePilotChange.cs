/*
 * Timeline entry with setting type "PILOTCHANGE". After the base checks pass, Validate requires a
 * TractorNumber that is neither null nor empty.
 */
using System;

namespace Eclipse.Logbook.Types
{
    /// <summary>
    /// A event showing whatever vehicle the driver is currently operating
    /// </summary>
    public class TimelinePilotChange : TimelineValueBase, IDisposable
    {
		public static string PilotSettingType = "PILOTCHANGE";
		public static string PilotPrettyName = "PilotChange";
        
        public override string RealSettingType
        {
			get { return PilotSettingType; }
        }
        
		public override ValidationResponse Validate()
		{
			var response = base.Validate();
			if (!response.Successful) { return response; }
			// IsNullOrEmpty accepts a whitespace-only value such as " ", so that still passes this
			// check.
			response.Successful = !string.IsNullOrEmpty(TractorNumber);
			if (!response.Successful)
				response.Information = "Tractor number cannot be blank.";

			return response;
		}
    }
}
