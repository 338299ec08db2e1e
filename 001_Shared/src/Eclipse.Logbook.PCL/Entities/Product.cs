/*
 * Product is a billable item with a code, rate, tax and ledger settings, linked to invoice lines
 * and licenses, plus a query filter for finding products by code.
 */
namespace Eclipse.Logbook.Entities
{
    using Eclipse.Logbook.Shared.Interfaces;
    using System.Collections.Generic;
    using System.Linq;

    public class Product : BaseEntity<Product>, IProduct
    {
        /// <summary>
        /// Both lists start empty so a new product never holds null collections.
        /// </summary>
        public Product()
        {
            Lines = new List<InvoiceLine>();
            Licenses = new List<License>();
        }

        public int ProductId { get; set; }
        public string DisplayOrder { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Core { get; set; }
        public decimal Rate { get; set; }
        /// <summary>
        /// Presumably says whether Rate is a percentage rather than a fixed amount.
        /// </summary>
        public bool IsPercent { get; set; }
        public string GlAccount { get; set; }
        public bool IsTaxable { get; set; }
        public string LicenseName { get; set; }
        public List<InvoiceLine> Lines { get; set; }
        public List<License> Licenses { get; set; }
    }


    public static class ProductExtensions
    {
        /// <summary>
        /// Exact match on Code. It can return several rows if codes repeat.
        /// </summary>
        public static IQueryable<Product> ByCode(this IQueryable<Product> source, string productCode)
        {
            return source.Where(each => each.Code == productCode);
        }
    }
}
