/*
 * An entity with an optional Seller link, its id and a seller name lookup.
 */
namespace Eclipse.Logbook.Entities.Interfaces
{
    public interface IsSeller
    {
        Seller Seller { get; set; }

        int? SellerId{ get; set; }
        string GetSellerName();
    }
}
