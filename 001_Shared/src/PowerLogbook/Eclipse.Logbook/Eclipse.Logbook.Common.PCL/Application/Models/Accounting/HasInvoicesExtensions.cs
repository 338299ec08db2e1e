/*
 * Extension methods on HasInvoices that record unbilled product use and work out sales-tax lines.
 * AddProduct merges a quantity into the owner's open line for a product, or adds a new line, and
 * then saves the data store. GetTaxesForCustomer picks the rates in force on a sale date for the
 * owner's city and state. CalculateTaxLines turns each picked rate into a line whose quantity is
 * the taxable purchase total.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Accounting
{
	public static class HasInvoicesExtensions
	{
		public static void AddProduct(this HasInvoices invoiceable, int productId, decimal quantity)
		{
		    // At most one unbilled line per owner and product is reused; e.g. adding 2 and then 3
		    // of one product before billing leaves one line with quantity 5.
		    InvoiceLine invoiceLine = InvoiceLine.Get().ByUnbilled().ByOwner(invoiceable.InvoiceOwnerId).ByProduct(productId).FirstOrDefault();
		    if (invoiceLine == null)
		    {
		        DataStore.Add(new InvoiceLine
		        {
		            InvoiceOwnerId = invoiceable.InvoiceOwnerId,
		            ProductId = productId,
		            Quantity = quantity
		        });
		    }
		    else
		    {
		        invoiceLine.Quantity += quantity;
		    }
		    // Save runs in both branches, so the new line or the raised quantity is committed at
		    // once.
		    DataStore.Save();
		}

		public static List<InvoiceLine> CalculateTaxLines(this HasInvoices owner, System.DateTime saleDate, List<InvoiceLine> purchaseList)
		{
			var lines = new List<InvoiceLine>();
			var salesTaxes = owner.GetTaxesForCustomer(saleDate);
			foreach (var salesTax in salesTaxes)
			{
				// The product is looked up by the code "TAX-" plus the upper-cased rate type and
				// is null if none matches. Quantity holds the summed CurrentPriceTotal of taxable
				// purchases, not a count; e.g. taxable totals 10 and 15 give 25 on every tax line.
				lines.Add(new InvoiceLine
				{
					SalesTaxRate = salesTax,
					Product = Product.Get().ByCode("TAX-" + salesTax.Type.ToUpper()).FirstOrDefault(),
					Quantity = purchaseList.Where(each => each.Product.IsTaxable).Sum(each => each.CurrentPriceTotal)
				});
			}
			return lines;
		}

		public static List<SalesTaxRate> GetTaxesForCustomer(this HasInvoices invoiceable, System.DateTime saleDate)
		{
			var taxRates = SalesTaxRate.GetBySaleDate(saleDate);
			// A null owner gets an empty list.
			if (invoiceable == null)
			{
				return new List<SalesTaxRate>();
			}
			var intersect = new List<SalesTaxRate>();
			// At most two rates result: first the rate that matches both city and state, then the
			// state-wide rate with a null city.
			var stateCityTax = taxRates.FirstOrDefault(each => each.City == invoiceable.City && each.State == invoiceable.State);
			if (stateCityTax != null)
			{
				intersect.Add(stateCityTax);
			}
			var stateTax = taxRates.FirstOrDefault(each => each.City == null && each.State == invoiceable.State);
			if (stateTax != null)
			{
				intersect.Add(stateTax);
			}
			return intersect;
		}
	}
}
