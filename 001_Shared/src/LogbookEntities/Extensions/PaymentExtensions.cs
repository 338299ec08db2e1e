/*
 * Composable filters and a projection over Payment queries, each adding to the query instead of
 * running it; WithinDateRange keeps credits, so pair it with ForSales to match Payment.GetByDate.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Application.Models.Sales;

namespace Eclipse.Logbook.Entities
{

	public static class PaymentExtensions
	{

		public static IQueryable<PaymentModel> ToModel(this IQueryable<Payment> query)
		{
			// The invoice date is read through InvoiceLine.Invoice and the payment date from the
			// summary's ReceivedUtc.
			var q = from each in query
				select new PaymentModel() {Amount = each.Amount, InvoiceDate = each.InvoiceLine.Invoice.Date, PaymentDate = each.PaymentSummary.ReceivedUtc};
			return q;
		}

		public static IQueryable<Payment> ForSales(this IQueryable<Payment> query)
		{
			return query.Where(each => each.PaymentSummary.IsCredit == false);
		}

		public static IQueryable<Payment> ForProduct(this IQueryable<Payment> query, int productId)
		{
			return query.Where(each => each.InvoiceLine.ProductId == productId);
		}

		public static IQueryable<Payment> WithinDateRange(this IQueryable<Payment> query, DateTime? startDate, DateTime? endDate){
			// Same bounds as GetByDate: an end date gains one day to cover that whole day.
			if(!startDate.HasValue) startDate = DateTime.MinValue;
			if(!endDate.HasValue) endDate = DateTime.MaxValue;
			else endDate += TimeSpan.FromDays(1);
			return query.Where(each => each.PaymentSummary.ReceivedUtc >= startDate && each.PaymentSummary.ReceivedUtc <= endDate);
		}

	}

}
