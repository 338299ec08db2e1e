/*
 * Groups optional search values for finding companies (ids, authority, public number, name, city,
 * phone) with no logic of its own.
 */
namespace Eclipse.Logbook.Application.Models.Companies
{
    public class CompanyCriteria
    {
        public int CompanyId { get; set; }
        public string Authority { get; set; }
        public string PublicNumber { get; set; }
        public int OfficeId { get; set; }
        public string CompanyName { get; set; }
        public string City { get; set; }
        public string Phone { get; set; }
    }
}
