/*
 * Lists invoice owners from persons and companies that have an invoice owner id, as
 * InvoiceOwnerModel rows built by Create. Each source is loaded with ToList and shaped in memory.
 * The two lists are joined with persons first and returned as a query over that in-memory
 * sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Accounting
{
    public partial class InvoiceOwnerModel
    {
        /// <summary>
        /// Everyone invoices are made out to: the persons and companies that have an invoice owner.
        /// </summary>
        public static IQueryable<InvoiceOwnerModel> GetInvoiceOwners()
        {
            var persons = DataStore.Get<Person>().Where(each => each.InvoiceOwnerId != null).ToList()
                .Select(each => Create(each.InvoiceOwnerId.Value, each.FullName, each.GetContact(), each.Address));
            // Companies get no contact and use their primary address; persons use their own
            // address and GetContact.
            var companies = DataStore.Get<Company>().Where(each => each.InvoiceOwnerId != null).ToList()
                .Select(each => Create(each.InvoiceOwnerId.Value, each.Name, null, each.GetPrimaryAddress()));

            return persons.Concat(companies).AsQueryable();
        }

        private static InvoiceOwnerModel Create(int invoiceOwnerId, string name, string contact, Address address)
        {
            var model = new InvoiceOwnerModel { InvoiceOwnerId = invoiceOwnerId, Name = name, Contact = contact };
            // A missing address leaves the address fields and Timezone unset, so the owner still
            // appears with only a name and contact.
            if (address != null)
            {
                model.AddressLine1 = address.AddressLine1;
                model.AddressLine2 = address.AddressLine2;
                model.City = address.City;
                model.State = address.State;
                model.PostalCode = address.PostalCode;
                model.Timezone = address.Timezone;
            }
            return model;
        }
    }
}
