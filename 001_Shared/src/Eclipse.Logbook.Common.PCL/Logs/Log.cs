using System;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// A model object on the screen represented by a single log sheet
	/// </summary>
	public class Log
	{
		/// <summary>
		/// The Local Date of the log (respects logStartTime)
		/// </summary>
		public DateTime LocalDate { get; set; }

		/// <summary>
		/// The UTC time period of the log, the beginning of it
		/// </summary>
		public DateTime DayStartUtc { get; set; }

		/// <summary>
		/// The UTC time period of the log, the end of it
		/// </summary>
		public DateTime DayFinishUtc { get; set; }
	}
}
