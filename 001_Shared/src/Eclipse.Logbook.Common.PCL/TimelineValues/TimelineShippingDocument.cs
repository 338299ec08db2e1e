/*
 * Shipping-document timeline entries: a fixed setting type and display name, plus validation that
 * also requires a non-empty TractorNumber once the base check passes.
 */
namespace Eclipse.Logbook.Types
{
    public class TimelineShippingDocument : TimelineValueBase
    {

		public static string ShippingDocSettingType = "SHIPDOC";
        public static string ShippingDocPrettyName = "Shipping Docs";

   
        /// <summary>
        /// Only the getter is overridden, so assigning SettingType still leaves this returning the
        /// constant.
        /// </summary>
        public override string RealSettingType
        {
             get { return ShippingDocSettingType; }
        }


		public override ValidationResponse Validate()
		{
			var returnValue = base.Validate();
			if(returnValue.Successful == false)
			{
				return returnValue;
			}
			
			returnValue.Successful = !string.IsNullOrEmpty(this.TractorNumber);
			if(returnValue.Successful == false)
			{
				returnValue.Information = "TruckNumber cannot be blank.";
				return returnValue;
			}
			
			return returnValue;
		}	
    }
}
