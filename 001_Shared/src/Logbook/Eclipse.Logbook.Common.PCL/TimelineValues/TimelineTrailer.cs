/*
 * Trailer timeline entries with a fixed TRAILER setting type. After the base check, validation
 * fails with a message in Information when TractorNumber is null or empty.
 */
using System;

namespace Eclipse.Logbook.Types
{
    public class TimelineTrailer : TimelineValueBase, IDisposable
    {
		public static string TrailerSettingType = "TRAILER";
		public static string TrailerPrettyName = "Trailer(s)";
   
        public override string RealSettingType
        {
             get { return TrailerSettingType; }
        }

		public override ValidationResponse Validate()
		{
			var returnValue = base.Validate();
			if(returnValue.Successful == false)
			{
				return returnValue;
			}
			
			// Whitespace counts as present here, because string.IsNullOrEmpty does not trim.
			returnValue.Successful = !string.IsNullOrEmpty(this.TractorNumber);

			if(returnValue.Successful == false)
			{
				returnValue.Information = "Tractor number cannot be blank.";
				return returnValue;
			}
			
			return returnValue;
		}	
    }
}
