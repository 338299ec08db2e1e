/*
 * Signature timeline entries with a fixed SIGNATURE setting type. After the base check, validation
 * fails with a message in Information when DriverGlobalId is zero; otherwise it returns the base
 * response unchanged.
 */
using System;

namespace Eclipse.Logbook.Types
{
    public class TimelineSignature : TimelineValueBase, IDisposable
    {

		public static string SignatureSettingType = "SIGNATURE";
		public static string SignaturePrettyName = "Signature";
   
        public override string RealSettingType
        {
             get { return SignatureSettingType; }
        }

		public override ValidationResponse Validate()
		{
			var returnValue = base.Validate();
			if(returnValue.Successful == false)
			{
				return returnValue;
			}
			
			returnValue.Successful = this.DriverGlobalId != 0;
			if(returnValue.Successful == false)
			{
				returnValue.Information = "DriverGlobalId cannot be zero.";
				return returnValue;
			}
			
			return returnValue;
		}	
    }
}
