/*
 * An entity with an optional Customer link and that link's nullable id.
 */
namespace Eclipse.Logbook.Entities.Interfaces
{
    public interface IsCustomer
    {
        Customer Customer { get; set; }

        int? CustomerId { get; set; }
    }
}
