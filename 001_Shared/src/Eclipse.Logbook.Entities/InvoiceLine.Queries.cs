using System.Linq;
using Eclipse.Logbook.Data;

namespace Eclipse.Logbook.Entities
{
    public static class InvoiceLineSellerExtensions
    {
        /// <summary>
        /// The lines of the products the seller is commissioned on.
        /// </summary>
        public static IQueryable<InvoiceLine> BySeller(this IQueryable<InvoiceLine> query, int sellerId)
        {
            var productIds = DataStore.Get<CommissionProduct>().BySeller(sellerId).Select(each => each.ProductId).ToList();

            return query.Where(each => productIds.Contains(each.ProductId));
        }

        /// <summary>
        /// The lines whose balance is above the amount.
        /// </summary>
        public static IQueryable<InvoiceLine> WithBalance(this IQueryable<InvoiceLine> query, decimal amount)
        {
            return query.Where(each => each.Balance > amount);
        }
    }
}
