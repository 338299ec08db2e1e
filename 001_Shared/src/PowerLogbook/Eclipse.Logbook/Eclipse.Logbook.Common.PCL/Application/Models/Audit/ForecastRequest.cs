/*
 * Bundles the inputs to a forecast: a security key, a jurisdiction, a reference time, the duty
 * changes, and available and used time spans for rest break, driving, shift and cycle.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Application.Models.Audit
{
	public class ForecastRequest
	{
		public string SecurityKey { get; set; }

		public string Jurisdiction { get; set; }

		public DateTime AsOf { get; set; }

		/// <summary>
		/// Not created by the type, so it stays null until assigned.
		/// </summary>
		public List<DutyChangeRequest> DutyChanges { get; set; }

		public TimeSpan RestBreakAvailable { get; set; }

		public TimeSpan RestBreakUsed { get; set; }

		public TimeSpan DrivingAvailable { get; set; }

		public TimeSpan DrivingUsed { get; set; }

		public TimeSpan ShiftAvailable { get; set; }

		public TimeSpan ShiftUsed { get; set; }

		public TimeSpan CycleAvailable { get; set; }

		public TimeSpan CycleUsed { get; set; }
	}
}
