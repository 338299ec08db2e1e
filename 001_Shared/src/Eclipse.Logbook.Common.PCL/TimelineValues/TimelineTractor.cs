/*
 * Tractor timeline entries: the setting type is fixed to the TRACTOR constant, validation also
 * rejects a zero DriverGlobalId after the base check, and ToString gives a compact debug line.
 */
using System;

namespace Eclipse.Logbook.Types
{
    public class TimelineTractor : TimelineValueBase, IDisposable
    {
		public static string TractorSettingType = "TRACTOR";
		public static string TractorPrettyName = "Tractor";
   
        public override string RealSettingType
        {
             get { return TractorSettingType; }
        }

		public override ValidationResponse Validate()
		{
			var returnValue = base.Validate();
			if(returnValue.Successful == false)
			{
				return returnValue;
			}
			
			returnValue.Successful = DriverGlobalId != 0;
			if(returnValue.Successful == false)
			{
				returnValue.Information = "DriverGlobalId cannot be zero.";
				return returnValue;
			}
			
			return returnValue;
		}	

		public override string ToString ()
		{
			// Gives the timestamp, then " t: " and the value, then " d: " and the driver id; the
			// timestamp is formatted in the current culture.
			return this.TimestampUtc + " t: " + this.Value + " d: " + this.DriverGlobalId;

		}

    }
}
