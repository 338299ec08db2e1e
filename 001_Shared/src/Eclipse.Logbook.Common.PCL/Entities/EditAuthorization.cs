/*
 * Records an edit request with its creator, reason and optional approval, and writes it as a
 * pipe-delimited record whose Key field is always EDIT_REQ.
 */
using Eclipse.Logbook.Enumerations;
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Entities
{
	public class EditAuthorization : BaseEntity<EditAuthorization>
	{
		public int EditAuthorizationId { get; set; }
		public string Key { get { return "EDIT_REQ"; } }

		public DateTime TimeOfEditUtc { get; set; }
		public DateTime? CommittedUtc { get; set; }
		public string Reason { get; set; }
		public int CreatorPersonId { get; set; }

		public int? ApproverPersonId { get; set; }
		public DateTime? ApprovalTimestampUtc { get; set; }
		public string ApprovalNotes { get; set; }

		public uint SequenceId { get; set; }

		public string ToScoutRecord()
		{
			string sequenceIdString;
			sequenceIdString = SequenceId.ToString("X").PadLeft(4, '0');

			// An uncommitted record gets fourteen spaces, the width of a yyyyMMddHHmmss value,
			// while a missing approval timestamp below becomes an empty string.
			string committedUtc = "              ";
			if (CommittedUtc != null)
				committedUtc = CommittedUtc.GetValueOrDefault().ToString("yyyyMMddHHmmss");

			string approvalTimestamp = "";
			if (ApprovalTimestampUtc != null)
				approvalTimestamp = ApprovalTimestampUtc.GetValueOrDefault().ToString("yyyyMMddHHmmss");

			string tempReason = Reason;
			if(string.IsNullOrEmpty(Reason))
			{
				tempReason = "";
			}
			else
			{
				// Reason and approval notes are each cut to their first 60 characters, and null
				// becomes empty.
				tempReason = Reason.Length <= 60 ? Reason : Reason.Substring(0, 60);
			}

			string tempApprovalNotes = ApprovalNotes;
			if(string.IsNullOrEmpty(ApprovalNotes))
			{
				tempApprovalNotes = "";
			}
			else
			{
				tempApprovalNotes = ApprovalNotes.Length <= 60 ? ApprovalNotes : ApprovalNotes.Substring(0, 60);
			}

			string tempApproverPersonId = "";
			// Both null and 0 mean no approver and leave the field empty; 42 is written as "42".
			if (ApproverPersonId != null && ApproverPersonId != 0)
				tempApproverPersonId = ApproverPersonId.Value.ToString();

			// SequenceId uses four-digit uppercase hex padding, so 255 gives "00FF".
			string recordToWrite = string.Format("{0}|{1}|MASTER|{2}|A|{3}|{4}|{5}|{6}|{7}|{8}|#{9}",
									committedUtc,
									" ",
									Key, TimeOfEditUtc.ToString("yyyyMMddHHmmss"),
									CreatorPersonId,
									tempReason,
									approvalTimestamp,
									tempApproverPersonId,
									tempApprovalNotes,
									sequenceIdString
									);
			return recordToWrite;
		}
	}
}
