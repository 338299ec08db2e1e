/*
 * Holds one received payment or credit with its totals, fees and references, plus the Payment rows
 * in AppliedTo.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Entities
{

	public class PaymentSummary
	{

		public int PaymentSummaryId { get; set; }

		public InvoiceOwner InvoiceOwner { get; set; }
		/// <summary>
		/// Nullable, so a summary can exist without an InvoiceOwner.
		/// </summary>
		public int? InvoiceOwnerId { get; set; }
		public DateTime ReceivedUtc { get; set; }
		public DateTime? DepositedUtc { get; set; }
		public string Type { get; set; }
		public string DocNumber { get; set; }
		public decimal TotalAmount { get; set; }
		public decimal BankFees { get; set; }
		public decimal Unapplied { get; set; }
		public string ConfirmationNumber { get; set; }
		public string Tracking { get; set; }
		public string IpAddress { get; set; }
		/// <summary>
		/// Payment.GetByDate and the ForSales filter skip summaries with this set.
		/// </summary>
		public bool IsCredit { get; set; }
		public Person CreditAuthorizor { get; set; }
		public string Notes { get; set; }
		public List<Payment> AppliedTo { get; set; }

	}

}
