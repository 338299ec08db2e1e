/*
 * Payment row linking a PaymentSummary to an InvoiceLine with an amount; GetByDate selects
 * non-credit payments by received time.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Data;

namespace Eclipse.Logbook.Entities
{

	public class Payment : BaseEntity<Payment>
	{

		public static IQueryable<Payment> GetByDate(DateTime? startDate, DateTime? endDate){
			// A missing bound becomes open; an end date at midnight of day D becomes midnight of
			// D+1, so all of day D is included.
			if(!startDate.HasValue) startDate = DateTime.MinValue;
			if(!endDate.HasValue) endDate = DateTime.MaxValue;
			else endDate += TimeSpan.FromDays(1);
			return DataStore.Get<Payment>().Where(each => each.PaymentSummary.ReceivedUtc >= startDate && each.PaymentSummary.ReceivedUtc <= endDate && each.PaymentSummary.IsCredit == false);
		}

		public int PaymentId { get; set; }
		public PaymentSummary PaymentSummary { get; set; }
		public int PaymentSummaryId { get; set; }
		public InvoiceLine InvoiceLine { get; set; }
		public int InvoiceLineId { get; set; }
		public decimal Amount { get; set; }
	}
}
