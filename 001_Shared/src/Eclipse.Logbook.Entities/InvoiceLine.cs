/*
 * Represents one billed item on an invoice or in an owner's cart, with its price, tax, locked-in
 * charge and outstanding balance. A line with a SalesTaxRate acts as a tax line, and its amount
 * depends on the whole invoice's untaxed subtotal. LockInPrice fixes Charged and Balance from the
 * current price. Pay lowers Balance while recording a Payment and its PaymentSummary.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities.Interfaces;
using Eclipse.Logbook.Shared.Interfaces;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Types;
using System.Collections.Generic;

namespace Eclipse.Logbook.Entities
{
    public class InvoiceLine : BaseEntity<InvoiceLine>
    {
        public InvoiceLine()
        {
            Charges = new List<Charge>();
            Payments = new List<Payment>();
        }

        /// <summary>
        /// Creates a stored Payment and a new PaymentSummary for this amount alone, then lowers
        /// Balance and lists the payment on this line.
        /// </summary>
        public Payment Pay(decimal amount)
        {
            var payment = DataStore.Add(new Payment());
            payment.Amount = amount;
            payment.InvoiceLine = this;
            payment.PaymentSummary = DataStore.Add(new PaymentSummary
            {
                InvoiceOwner = this.InvoiceOwner,
                ReceivedUtc = DateTime.UtcNow,
                TotalAmount = amount
            });

            Balance -= amount;
            Payments.Add(payment);

            return payment;
        }

        public int InvoiceLineId { get; set; }

        public Invoice Invoice { get; set; }
        public int? InvoiceId { get; set; }

        public InvoiceOwner InvoiceOwner { get; set; }
        public int? InvoiceOwnerId { get; set; }

        public Product Product { get; set; }
        public int ProductId { get; set; }

        public decimal Quantity { get; set; }
        /// <summary>
        /// Product must be loaded. Quantity 2 at rate 10.00 with a 0.05 tax rate gives 20.00 + 1.00
        /// = 21.00. Math.Round on a decimal rounds halves to even.
        /// </summary>
        public decimal CurrentPriceTotal
            =>
            Math.Round(Quantity*Product.Rate + 
                (SalesTaxRate == null ? 0 : ((Quantity*Product.Rate) * SalesTaxRate.Rate)), 2);

        public SalesTaxRate SalesTaxRate { get; set; }
        public int? SalesTaxRateId { get; set; }

        public decimal Charged { get; set; }

        public decimal Balance { get; set; }

        public List<Charge> Charges { get; set; }
        public List<Payment> Payments { get; set; } 

        /// <summary>
        /// Uses the owning invoice's TaxableAmount, so Invoice must be loaded. The result is not
        /// rounded here.
        /// </summary>
        public decimal TaxAmount
            =>
            (SalesTaxRate == null)
                ? decimal.Zero
                : (Invoice.TaxableAmount*SalesTaxRate.Rate);

        /// <summary>
        /// Balance is reset to the full charged amount, whatever payments came before.
        /// </summary>
        public void LockInPrice()
        {
            Charged = CurrentPriceTotal;

            Balance = Charged;
        }
    }

    public static class InvoiceLineExtensions
    {
        public static IQueryable<InvoiceLine> ByUnbilled(this IQueryable<InvoiceLine> query)
        {
            return query.Where(each => each.Invoice == null);
        }

        public static IQueryable<InvoiceLine> ByOwner(this IQueryable<InvoiceLine> query, int invoiceOwnerId)
        {
            return query.Where(each => each.InvoiceOwnerId == invoiceOwnerId);
        }

        public static IQueryable<InvoiceLine> ByProduct(this IQueryable<InvoiceLine> query, int productId)
        {
            return query.Where(each => each.ProductId == productId);
        }

        /// <summary>
        /// A missing bound becomes DateTime.MinValue or MaxValue, which leaves that end open. The
        /// dates compared are those of each line's invoice.
        /// </summary>
        public static IQueryable<InvoiceLine> WithinDateRange(this IQueryable<InvoiceLine> query, DateTime? start, DateTime? end)
        {
            if (!start.HasValue)
                start = DateTime.MinValue;

            if (!end.HasValue)
                end = DateTime.MaxValue;
            
            return query.Where(each => (DateTime)each.Invoice.Date >= start && (DateTime)each.Invoice.Date <= end);
        }
    }
}
