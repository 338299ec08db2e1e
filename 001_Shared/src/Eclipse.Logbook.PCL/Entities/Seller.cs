/*
 * Seller is a selling party linked to customers and commissioned products, able to query its
 * unbilled invoice lines.
 */
namespace Eclipse.Logbook.Entities
{
    using Eclipse.Logbook.Entities.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Seller : BaseEntity<Seller>, ProvidesSupport
    {
        public Seller()
        {
            Customers = new List<CustomerSeller>();
            CommissionedProducts = new List<CommissionProduct>();
        }

        /// <summary>
        /// Chains invoice-line filters in turn: this seller, unbilled, WithBalance(0), the optional
        /// date range, then the product. The result stays a query until enumerated.
        /// </summary>
        public IQueryable<InvoiceLine> GetUnbilledInvoiceLines(DateTime? startDate, DateTime? endDate, int productId)
        {
            return InvoiceLine.Get().BySeller(SellerId).ByUnbilled()
                                                        .WithBalance(0)
                                                        .WithinDateRange(startDate, endDate)
                                                        .ByProduct(productId);
        }

        public int SellerId { get; set; }
        public int SupportLevels { get; set; }
        public bool IsPrimary { get; set; }
        public List<CustomerSeller> Customers { get; set; }
        public List<CommissionProduct> CommissionedProducts { get; set; }

        /// <summary>
        /// One id per CustomerSeller link, so a customer linked twice appears twice.
        /// </summary>
        public List<int> GetCustomerIds()
        {
            return Customers.Select(customerSeller => customerSeller.CustomerId).ToList();
        }

        /// <summary>
        /// True when any link carries the given customer id.
        /// </summary>
        public bool HasCustomer(int customerId)
        {
            return Customers.Any(each => each.CustomerId == customerId);
        }
    }
}
