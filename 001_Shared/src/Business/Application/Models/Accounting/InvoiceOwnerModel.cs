/*
 * Holds an invoice owner's id, name, contact and address fields. Because it implements
 * IHasAddress, it can be passed where an address source is needed, as InvoiceModel does.
 */
using Eclipse.Logbook.Application.Models.Addresses;

namespace Eclipse.Logbook.Application.Models.Accounting
{
    public partial class InvoiceOwnerModel:IHasAddress
    {
        public int InvoiceOwnerId { get; set; }
        public string Name { get; set; }
        public string Contact { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Timezone { get; set; }
    }
}
