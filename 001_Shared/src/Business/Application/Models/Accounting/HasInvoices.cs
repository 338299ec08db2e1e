/*
 * Lets an invoice owner supply its id, address, name and contact to InvoiceModel.
 */
using Eclipse.Logbook.Application.Models.Addresses;

namespace Eclipse.Logbook.Application.Models.Accounting
{
    public interface HasInvoices : IHasAddress
    {
        int InvoiceOwnerId { get; set; }

        string GetName();

        string GetContact();
    }
}
