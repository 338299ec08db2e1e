/*
 * A stored address: an AddressId plus the six text fields that IHasAddress also declares.
 */
namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IAddress
    {
        int AddressId { get; set; }
        string AddressLine1 { get; set; }
        string AddressLine2 { get; set; }
        string PostalCode { get; set; }
        string State { get; set; }
        string City { get; set; }
        string Timezone { get; set; }
    }
}
