/*
 * Filters submit receipts by an exclusive upper submit time and an exact, case-sensitive tractor
 * number; a null or empty value skips that condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Data.Criteria
{
	public class SubmitReceiptCriteria
	{
		public DateTime? BeforeUtc { get; set; }
		public string TractorNumber { get; set; }

		public IEnumerable<SubmitReceipt> Filter(IEnumerable<SubmitReceipt> receipts)
		{
			if (BeforeUtc != null)
			{
				receipts = receipts.Where(each => each.SubmittedUtc < BeforeUtc);
			}

			if (!string.IsNullOrEmpty(TractorNumber))
			{
				receipts = receipts.Where(each => each.TractorNumber == TractorNumber);
			}

			return receipts;
		}
	}
}
