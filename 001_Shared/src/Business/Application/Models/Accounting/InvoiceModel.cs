/*
 * Builds a flat invoice view from an Invoice entity. The totals and one model per invoice line are
 * copied first, then an optional owner supplies address, contact and name. Get finds an invoice by
 * owner and id, pairs it with that owner's InvoiceOwnerModel, and returns null when either is
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application.Models.Companies;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Accounting
{
    public class InvoiceModel
    {
        public InvoiceModel()
        {
            // Starts Lines as an empty list, so a model made without an invoice has no null list.
            Lines = new List<InvoiceLineModel>();
        }

        public InvoiceModel(Invoice invoice)
            : this()
        {
            InvoiceId = invoice.InvoiceId;
            Date = invoice.Date;
            Total = invoice.Total;
            Subtotal = invoice.Subtotal;
            Balance = invoice.Balance;
            TaxTotal = invoice.TaxTotal;
            // Replaces the empty list from this() with one InvoiceLineModel per entity line.
            // ToList builds the list now, so lines added to invoice.Lines later do not appear
            // here.
            Lines = invoice.Lines.Select(each => new InvoiceLineModel(each)).ToList();
        }

        public InvoiceModel(Invoice invoice, HasInvoices owner)
            : this(invoice)
        {
            // A null owner leaves Address, Contact and Name null; the chained constructor has
            // already filled the invoice fields.
            if (owner != null)
            {
                Address = new AddressModel(owner);
                Contact = owner.GetContact();
                Name = owner.GetName();
            }
        }

        public InvoiceModel(Invoice invoice, InvoiceOwnerModel owner)
            : this(invoice)
        {
            if (owner != null)
            {
                Address = new AddressModel(owner);
                Contact = owner.Contact;
                Name = owner.Name;
            }
        }

        public static InvoiceModel Get(int invoiceOwnerId, int invoiceId)
        {
            // An owner id of zero returns null at once, before any lookup runs.
            if (invoiceOwnerId == 0)
            {
                return null;
            }

            var invoice = Invoice.Get(invoiceId).ByOwner(invoiceOwnerId).FirstOrDefault();
            var invoiceOwner = InvoiceOwnerModel.GetInvoiceOwners().FirstOrDefault(each => each.InvoiceOwnerId == invoiceOwnerId);
            // Both lookups must succeed. For example, Get(3, 5) with owner 3 present but no
            // invoice 5 for that owner returns null.
            if (invoice != null && invoiceOwner != null)
            {
                return new InvoiceModel(invoice, invoiceOwner);
            }

            return null;
        }

        public int InvoiceId { get; set; }

        public DateTime Date { get; set; }

        public string Name { get; set; }

        public decimal Subtotal { get; set; }

        public string Contact { get; set; }

        public decimal Total { get; set; }

        public decimal Balance { get; set; }

        public decimal TaxTotal { get; set; }

        public AddressModel Address { get; set; }

        public List<InvoiceLineModel> Lines { get; set; }
    }
}
