/*
 * Carries one charge's id, decimal quantity, user name and creation time as plain settable data.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Accounting
{
	public class ChargeModel
	{
		public int ChargeId { get; set; }

		public decimal Quantity { get; set; }

		public string UsedBy { get; set; }

		public DateTime CreationDate { get; set; }
	}
}
