/*
 * Models a billable invoice whose money values all come from its lines, and charges it through the
 * accounting provider. Pay charges the invoice total against the owner's stored customer id and
 * records one PaymentSummary. It then spreads that payment over the lines' balances in list order.
 * Line balances must already be set, normally by LockInPrice, before Pay runs. The extension
 * methods build query filters, plus a projection to InvoiceModel for listing invoices.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using System.Linq.Expressions;
using Eclipse.Logbook.Application.Models;
using Eclipse.Logbook.Application.Models.Accounting;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities.Interfaces;
using Eclipse.Logbook.Shared.Interfaces;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Types;
using Eclipse.Plugin;
using SQLite;
using Eclipse.Logbook.Attributes;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Entities
{
    public class Invoice: BaseEntity<Invoice>
    {
        public Invoice()
        {
            Lines = new List<InvoiceLine>();
        }

        public ChargeResponse Pay()
        {
            var provider = ServiceLocator.Get<IAccountingProvider>();
            var invoiceOwner = DataStore.Load<Invoice, InvoiceOwner>(this, property => property.InvoiceOwner);

            // The charge amount is the sum of every line's rounded CurrentPriceTotal, tax lines
            // included.
            var result = provider.Charge(invoiceOwner.StripeCustomerId, Total, $"Invoice #{InvoiceId}");

            // A charge that is not paid is returned as is, with nothing recorded.
            if (!result.Paid)
                return result;

            // result.Amount is divided by 100, so 2550 becomes 25.50, and the whole amount starts
            // out as Unapplied.
            PaymentSummary summary = DataStore.Add(new PaymentSummary
                {
                InvoiceOwnerId = InvoiceOwnerId,
                ReceivedUtc = result.CreatedDate,
                TotalAmount = (result.Amount / 100m),
                Unapplied = (result.Amount / 100m),
                Type = result.CreditCard.Type,
                DocNumber = result.CreditCard.MaskedNumber,
                Tracking = ObjectExtensions.ShallowSerialize(this),
                ConfirmationNumber = result.Id,
                IpAddress = ""
                });

            foreach (var item in Lines)
            {
                // Each line takes the smaller of its balance and what is left. With 30.00
                // unapplied and balances of 20.00 then 15.00, the first line gets 20.00 and the
                // second gets 10.00, leaving 5.00 owing on it.
                var amount = (item.Balance <= summary.Unapplied) ? item.Balance : summary.Unapplied;

                // Lines already at zero, or reached after the payment is used up, get no Payment.
                if (amount > 0.0m)
                {
                    item.Payments.Add(new Payment { PaymentSummary = summary, Amount = amount, InvoiceLine = item });
                    item.Balance -= amount;
                    summary.Unapplied -= amount;
                }
            }

            return result;
        }

        public int InvoiceId { get; set; }
        public DateTime Date { get; set; }

        public bool IsClosed { get; set; }

        public InvoiceOwner InvoiceOwner { get; set; }
        public int? InvoiceOwnerId { get; set; }

        /// <summary>
        /// Lines with a SalesTaxRate are the tax lines. Subtotal covers only the other lines, and
        /// TaxableAmount reuses it.
        /// </summary>
        public decimal Subtotal => Lines.Where(each => each.SalesTaxRate == null).Sum(each => each.CurrentPriceTotal);
        public decimal Total => Lines.Sum(each => each.CurrentPriceTotal);
        public decimal Balance => Lines.Sum(each => each.Balance);
        public decimal TaxableAmount => Subtotal;
        public decimal TaxTotal => Lines.Where(each => each.SalesTaxRate != null).Sum(each => each.TaxAmount);

        public List<InvoiceLine> Lines { get; set; } 
    }

    public static class InvoiceExtensions
    {
        public static IQueryable<InvoiceModel> ToModel(this IQueryable<Invoice> query)
        {
            return query.Select(invoice => new InvoiceModel
            {
                InvoiceId = invoice.InvoiceId,
                Date = invoice.Date,
                Subtotal = invoice.Subtotal,
                Total = invoice.Total,
                Balance = invoice.Balance,
                TaxTotal = invoice.TaxTotal
            });
        }

        public static IQueryable<Invoice> WithinDateRange(this IQueryable<Invoice> query, DateTime start, DateTime end)
        {
            return query.Where(each => each.Date >= start && each.Date <= end);
        }

        public static IQueryable<Invoice> ByOwner(this IQueryable<Invoice> query, int invoiceOwnerId)
        {
            return query.Where(each => each.InvoiceOwnerId == invoiceOwnerId);
        }

        /// <summary>
        /// For 7 days the range runs from 8 days before now through one day ahead. Zero or negative
        /// days leave the query unfiltered.
        /// </summary>
        public static IQueryable<Invoice> WithinDays(this IQueryable<Invoice> query, int days)
        {
            var start = DateTime.Now.Subtract(TimeSpan.FromDays(days + 1));
            var end = DateTime.Now.AddDays(1);

            if (days <= 0)
                return query;

            return query.WithinDateRange(start, end);
        }
    }
}
