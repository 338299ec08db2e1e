/*
 * Describes a check payment of a named amount and number against one invoice, with the invoice
 * lines it covers.
 */
using System.Collections.Generic;

namespace Eclipse.Logbook.Application.Models.Accounting
{
	public class CheckPaymentModel
	{
		public string Name { get; set; }

		public decimal Amount { get; set; }

		public int CheckNumber { get; set; }

		public int InvoiceId { get; set; }

		public List<InvoiceLineModel> Lines { get; set; }

		/// <summary>
		/// Lines starts as an empty list, so callers can add to it without a null check.
		/// </summary>
		public CheckPaymentModel()
		{
			Lines = new List<InvoiceLineModel>();
		}
	}
}
