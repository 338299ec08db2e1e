/*
 * Pairs a timestamp with an integer duty status for one change of duty.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Audit
{
	public class DutyChangeRequest
	{
		public DateTime Timestamp { get; set; }

		public int DutyStatus { get; set; }
	}
}
