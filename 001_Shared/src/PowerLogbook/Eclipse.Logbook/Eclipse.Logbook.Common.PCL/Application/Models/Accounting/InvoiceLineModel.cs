/*
 * Flattens an invoice line entity into a transport model: quantity, price total, tax amount,
 * balance, the invoice's taxable amount, optional product and tax-rate models, and one ChargeModel
 * per charge.
 */
using System.Collections.Generic;
using Eclipse.Logbook.Application.Models.Products;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Accounting
{
	public class InvoiceLineModel
	{
		public int InvoiceLineId { get; set; }

		public decimal Balance { get; set; }

		public decimal TaxAmount { get; set; }

		public decimal TaxableAmount { get; set; }

		public decimal CurrentPriceTotal { get; set; }

		public decimal Quantity { get; set; }

		public decimal Payment { get; set; }

		public ProductModel Product { get; set; }

		public SalesTaxRateModel SalesTaxRate { get; set; }

		public List<ChargeModel> Charges { get; set; }

		public InvoiceLineModel()
		{
			Charges = new List<ChargeModel>();
		}

		/// <summary>
		/// line and line.Invoice must be non-null. A missing product or sales tax rate leaves that
		/// model property null.
		/// </summary>
		public InvoiceLineModel(InvoiceLine line)
			: this()
		{
			InvoiceLineId = line.InvoiceLineId;
			Quantity = line.Quantity;
			CurrentPriceTotal = line.CurrentPriceTotal;
			TaxAmount = line.TaxAmount;
			Balance = line.Balance;
			// Taken from the parent invoice, not the line, so every line of one invoice carries
			// the same value.
			TaxableAmount = line.Invoice.TaxableAmount;
			if (line.SalesTaxRate != null)
			{
				SalesTaxRate = new SalesTaxRateModel(line.SalesTaxRate);
			}
			if (line.Product != null)
			{
				Product = new ProductModel(line.Product);
			}
			foreach (var charge in line.Charges)
			{
				// A charge with no UsedBy person gets an empty string in place of a name.
				Charges.Add(new ChargeModel
				{
					ChargeId = charge.ChargeId,
					CreationDate = charge.CreatedTimestampUtc,
					Quantity = charge.Quantity,
					UsedBy = charge.UsedBy != null ? charge.UsedBy.FullName : string.Empty
				});
			}
		}
	}
}
