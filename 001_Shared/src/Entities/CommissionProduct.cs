/*
 * Links a seller to a product at a commission rate and finds the payments that count toward it:
 * sales of that product within an optional date range.
 */
#region

using System;
using System.Linq;
using Eclipse.Logbook.Data;

#endregion

namespace Eclipse.Logbook.Entities
{
	public class CommissionProduct : BaseEntity<CommissionProduct>
	{
		public static CommissionProduct Create(Seller seller, Product product, decimal rate)
		{
			var commissionProduct = new CommissionProduct
			                        	{
			                        		Product = product,
			                        		Seller = seller,
											Rate = rate
			                        	};

			return DataStore.Add(commissionProduct);
		}

		/// <summary>
		/// Chains extension filters on all payments, keeping sales, then this record's ProductId,
		/// then the date window; either date may be null and is passed through as given.
		/// </summary>
		public IQueryable<Payment> GetSales(DateTime? startDate, DateTime? endDate)
		{
			return BaseEntity<Payment>.Get()
				.ForSales()
				.ForProduct(ProductId)
				.WithinDateRange(startDate, endDate);
		}

		public int CommissionProductId { get; set; }
		public Seller Seller { get; set; }
		public int SellerId { get; set; }
		public Product Product { get; set; }
		public int ProductId { get; set; }
		public decimal Rate { get; set; }
	}
}
