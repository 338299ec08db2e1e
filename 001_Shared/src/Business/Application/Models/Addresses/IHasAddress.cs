/*
 * Declares the six settable address fields for any type that can supply an address.
 */
namespace Eclipse.Logbook.Application.Models.Addresses
{
    public interface IHasAddress
    {
        string AddressLine1 { get; set; }
        string AddressLine2 { get; set; }
        string City { get; set; }
        string State { get; set; }
        string PostalCode { get; set; }
        string Timezone { get; set; }
    }
}
