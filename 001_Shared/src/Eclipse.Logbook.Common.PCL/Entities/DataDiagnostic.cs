/*
 * Stores a boolean diagnostic flag for a vehicle and serializes it as a pipe-delimited record.
 */
using Eclipse.Logbook.Types;
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Entities
{
	public class DataDiagnostic : BaseEntity<DataDiagnostic>
	{
		public int DataDiagnosticId { get; set; }
		public DateTime? CommittedUtc { get; set; }
		public string Author { get; set; }
		public string Key { get; set; }
		public bool Value { get; set; }
		public string DiskCapacity { get; set; }

		public uint SequenceId { get; set; }

		public int VehicleId { get; set; }
		public Vehicle Vehicle { get; set; }

		public string ToScoutRecord()
		{
			string sequenceIdString;
			// Uppercase hex padded to four digits: 26 becomes "001A", and values above 0xFFFF come
			// out longer.
			sequenceIdString = SequenceId.ToString("X").PadLeft(4, '0');

			// Fourteen spaces keep the field as wide as a yyyyMMddHHmmss timestamp.
			string committedUtc = "              ";
			if (CommittedUtc != null)
				committedUtc = CommittedUtc.GetValueOrDefault().ToString("yyyyMMddHHmmss");

			string value = Value ? "1" : "0";

			// Vehicle must be loaded, otherwise reading Vehicle.Number throws.
			string recordToWrite = string.Format("{0}| |{1}|{2}|{3}|{4}|{5}|#{6}",
									committedUtc,
									Author,
									Key, value, Vehicle.Number, DiskCapacity,
									sequenceIdString
									);
			return recordToWrite;
		}
	}
}
