#region

using System.Linq;

#endregion

namespace Eclipse.Logbook.Entities
{
	/// <summary>
	/// Adds chainable filters that narrow commission product queries by seller id or product id,
	/// for example query.BySeller(3).ByProduct(7).
	/// </summary>
	public static class CommissionProductExtensions
	{
		public static IQueryable<CommissionProduct> BySeller(this IQueryable<CommissionProduct> query, int sellerId)
		{
			return query.Where(each => each.SellerId == sellerId);
		}

		public static IQueryable<CommissionProduct> ByProduct(this IQueryable<CommissionProduct> query, int productId)
		{
			return query.Where(each => each.ProductId == productId);
		}
	}
}
