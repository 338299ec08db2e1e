/*
 * Records one change of duty status for a person, with the time it happened, when it was committed
 * and received, and edit and approval details. ToScoutRecord writes the change as a pipe-delimited
 * line, and ToString gives a short summary for logs.
 */
using System;
using Eclipse.Logbook.Application.Models.DutyChanges;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Entities
{
	public class DutyChange : BaseEntity<DutyChange>, ISecurityPolicy<DutyChange>
	{
		public int DutyChangeId { get; set; }

		public DateTime TimestampUtc { get; set; }

		public DateTime CommittedUtc { get; set; }

		public DateTime ReceivedUtc { get; set; }

		public DateTime? EditedDate { get; set; }

		public DateTime? ApprovalDate { get; set; }

		public string ApprovalNotes { get; set; }

		public Login EditedBy { get; set; }

		public DutyStatusTypes DutyStatus { get; set; }

		public Person Person { get; set; }

		public int PersonId { get; set; }

		public string Location { get; set; }

		public string Note { get; set; }

		public string Author { get; set; }

		public string ToScoutRecord()
		{
			var committedUTC = CommittedUtc.ToString("yyyyMMddHHmmss");
			var timestampUTC = TimestampUtc.ToString("yyyyMMddHHmmss");
			// Enum.GetName returns null for a value not defined in DutyStatusTypes, which makes
			// ToUpper throw.
			var dutyStatus = Enum.GetName(typeof(DutyStatusTypes), DutyStatus).ToUpper();
			// A null author becomes empty and is padded to six spaces. A longer author is not cut,
			// which shifts the later fields.
			var author = Author ?? string.Empty;

			// Both times are written as fourteen digits in UTC order, year first, and the person
			// id sits in the third field.
			var result = string.Format("{0}| |{1}|DUTYCH|{2}||A|{3}|{4}",
				committedUTC, author.PadRight(6), PersonId, timestampUTC, dutyStatus);

			return result;
		}

		public override string ToString()
		{
			return "driver: " + PersonId + " c: " + CommittedUtc + " t: " + TimestampUtc + " ds: " + DutyStatus;
		}
	}
}
