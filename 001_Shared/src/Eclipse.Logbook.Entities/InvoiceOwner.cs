/*
 * Represents the party that is billed, holding its card-on-file details and its invoices and
 * lines. PayForCart gathers every unbilled line of this owner into a new invoice. It fixes their
 * prices, rebuilds the tax lines and then charges the invoice. Card details come back from the
 * accounting provider, after it either creates or updates the customer, and are stored on this
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application.Models.Accounting;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities.Interfaces;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Types;
using Eclipse.Plugin;

namespace Eclipse.Logbook.Entities
{
    public class InvoiceOwner
    {
        public InvoiceOwner()
        {
            Invoices = new List<Invoice>();
            InvoiceLines = new List<InvoiceLine>();
        }

        public void UpdateCardOnFileForAccount(string cardToken)
        {
            var provider = ServiceLocator.Get<IAccountingProvider>();

            CustomerRecord customer;
            
            // Without a stored customer id, a new customer is created from AccountDescriptor.
            // Otherwise only the card source is replaced.
            if (StripeCustomerId.IsNullOrEmpty())
                customer = provider.CreateCustomer(AccountDescriptor, cardToken);
            else
                customer = provider.UpdateCustomerSourceToken(StripeCustomerId, cardToken);

            StripeCustomerId = customer.Id;
            StripeSourceId = customer.SourceId;
            MaskedCard = customer.CreditCard.MaskedNumber;
        }


        public ChargeResponse PayForCart()
        {
            var invoice = InvoiceForUnbilledLines();

            return invoice.Pay();
        }

        /// <summary>
        /// Existing tax lines are matched to freshly calculated ones by product id. Matches are
        /// updated in place, and unmatched new lines are added with this owner's id. Each resulting
        /// tax line has its price locked in again. Old tax lines left unmatched are deleted from
        /// the store. SingleOrDefault throws if two existing tax lines share a product.
        /// </summary>
        public void UpdateTaxLines(Invoice invoice)
        {
            var existingTaxLines = invoice.Lines.Where(each => each.SalesTaxRate != null).ToList();
            var productLines = invoice.Lines.Where(each => each.SalesTaxRate == null).ToList();

            foreach (var newLine in HasInvoicesExtensions.CalculateTaxLines(null, invoice.Date, productLines))
            {
                var existing = existingTaxLines.SingleOrDefault(each => each.Product.ProductId == newLine.Product.ProductId);
                
                if (existing == null)
                {
                    newLine.InvoiceOwnerId = InvoiceOwnerId;
                    invoice.Lines.Add(newLine);
                    existing = newLine;
                }
                else
                {
                    existing.Quantity = newLine.Quantity;
                    existing.SalesTaxRate = newLine.SalesTaxRate;

                    existingTaxLines.Remove(existing);
                }

                existing.LockInPrice();
            }

            foreach (var item in existingTaxLines)
                DataStore.Delete(item);
        }

        /// <summary>
        /// The new invoice is stored and attached to this owner before any lines are added. Tax
        /// lines are built only after the product lines are on the invoice.
        /// </summary>
        public Invoice InvoiceForUnbilledLines()
        {
            var lines = InvoiceLine.Get().ByUnbilled().ByOwner(InvoiceOwnerId);
            var invoice = CreateInvoice();

            foreach (var line in lines)
            {
                line.LockInPrice();
                invoice.Lines.Add(line);
            }


            //get tax lines for invoice
            UpdateTaxLines(invoice);

            return invoice;
        }

        public Invoice CreateInvoice()
        {
            var invoice = DataStore.Add(new Invoice { Date = DateTime.UtcNow, InvoiceOwnerId = InvoiceOwnerId });

            Invoices.Add(invoice);

            return invoice;
        }

        public int InvoiceOwnerId { get; set; }
        public int NetTermsDays { get; set; }

        public string MaskedCard { get; set; }
        public string StripeCustomerId { get; set; }
        public string StripeSourceId { get; set; }
        public string AccountDescriptor { get; set; }

        public List<Invoice> Invoices { get; set; } 
        public List<InvoiceLine> InvoiceLines { get; set; } 
    }
}
