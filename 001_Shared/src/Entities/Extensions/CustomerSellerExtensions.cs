/*
 * Adds a filter that narrows customer-seller links to those of one seller id.
 */
#region

using System.Linq;

#endregion

namespace Eclipse.Logbook.Entities
{
    public static class CustomerSellerExtensions
    {
        public static IQueryable<CustomerSeller> BySeller(this IQueryable<CustomerSeller> query, int sellerId)
        {
            return query.Where(each => each.SellerId == sellerId);
        }
    }
}
