using System;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// A utility class for understanding the differences between GPS Odometer vs vehicle Odometer, and using the difference
	/// to add or subtract from volueBefore if the volueAfter is invalid.
	/// </summary>
	public class Distance
	{
		/// <summary>
		/// Miles based off Gps calculation
		/// </summary>
		public double GpsMiles { get; set; }

		/// <summary>
		/// Miles based off Odometer from the vehicle (if present)
		/// </summary>
		public double OdometerMiles { get; set; }

		public override string ToString()
		{
			var text = "";
			// Vehicle odometer miles are used unless they are within 0.001 of zero, then GPS
			// miles. "#" rounds to a whole number, so 12.6 shows as " (13 mi.)". The leading space
			// is meant for appending.
			if (Math.Abs(OdometerMiles - 0) > .001)
				text = string.Format(" ({0} mi.)", OdometerMiles.ToString("#"));
			else
				text = string.Format(" ({0} mi.)", GpsMiles.ToString("#"));

			return text;
		}
	}
}
