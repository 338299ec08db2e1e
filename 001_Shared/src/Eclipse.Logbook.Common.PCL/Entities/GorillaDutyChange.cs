/*
 * Records a duty status, kept as a plain integer, at a timestamp within a session.
 */
using System;

namespace Eclipse.Logbook.Entities
{
	public class GorillaDutyChange : BaseEntity<GorillaDutyChange>
	{
		public int GorillaDutyChangeId { get; set; }
		public Guid SessionId { get; set; }
		public DateTime Timestamp { get; set; }
		public int DutyStatus { get; set; }
	}
}
