/*
 * A product with code, display order held as a string, description, license name, a rate flagged
 * as percent or not, GL account and taxable flag.
 */
namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IProduct
    {
        string Code { get; set; }
        string DisplayOrder { get; set; }
        string Description { get; set; }
        string LicenseName { get; set; }
        decimal Rate { get; set; }
        bool IsPercent { get; set; }
        string GlAccount { get; set; }
        bool IsTaxable { get; set; }
        int ProductId { get; set; }
    }

}
