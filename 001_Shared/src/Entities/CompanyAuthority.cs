/*
 * Joins a company to an authority and stores the public number that company holds under that
 * authority.
 */
#region

#endregion

namespace Eclipse.Logbook.Entities
{
    public class CompanyAuthority
    {
        public int CompanyAuthorityId { get; set; }
        public Company Company { get; set; }
        public int CompanyId { get; set; }
        public Authority Authority { get; set; }
        public int AuthorityId { get; set; }
        public string PublicNumber { get; set; }
    }
}
