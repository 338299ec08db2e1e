/*
 * Records a reported vehicle defect and writes it as a pipe-delimited record that carries a short
 * hash of its description.
 */
using Eclipse.Logbook.Types;
using SQLite;
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Entities
{
	public class VehicleDefect : BaseEntity<VehicleDefect>
	{
		public int VehicleDefectId { get; set; }
		public DateTime TimestampUtc { get; set; }
		public DateTime? CommittedUtc { get; set; }
		public string Description { get; set; }
		public int ReportingDriverId { get; set; }

		public VehicleDefectStatus Status { get; set; }

		public uint SequenceId { get; set; }

		public int VehicleId { get; set; }
		public Vehicle Vehicle { get; set; }

		public string RecordHash
		{ 
			get { 
				// SHA1 of the description plus a fixed salt suffix, cut to its first 10
				// characters; a null description hashes just the suffix.
				string recordHash = Eclipse.Plugin.Security.SHA1.CalculateHashString( Description + "RECORD_HASH_SALT_PLACEHOLDER");
				recordHash = recordHash.Length > 10 ? recordHash.Substring(0, 10) : recordHash;
				return recordHash;
			}
		}

		public string ToScoutRecord()
		{
			string sequenceIdString;
			// Uppercase hex padded to four digits, so 4096 gives "1000".
			sequenceIdString = SequenceId.ToString("X").PadLeft(4, '0');

			string committedUtc = "              ";
			if (CommittedUtc != null)
				committedUtc = CommittedUtc.GetValueOrDefault().ToString("yyyyMMddHHmmss");

			// Status is written as its integer value, and Vehicle must be loaded for
			// Vehicle.Number.
			string recordToWrite = string.Format("{0}|{1}|MASTER|{2}|{3}|A|{4}|{5}|{6}|{7}|#{8}",
									committedUtc,        // CommitedUTC ie inserted datetime
									"*",
									"DEFECT",
									RecordHash,
									TimestampUtc.ToString("yyyyMMddHHmmss"),
									ReportingDriverId,
									Vehicle.Number,
									(int)Status,
									sequenceIdString
									);
			return recordToWrite;
		}
	}
}
