/*
 * Projects company-authority links into flat rows holding the company id and name, the authority
 * value and the public number.
 */
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Interfaces;

namespace Eclipse.Logbook.Application.Models.Companies
{
    public partial class CompanyAuthorityModel : IDataModel<CompanyAuthority, CompanyAuthorityModel>
    {
        public int CompanyId { get; set; }
        public string CompanyName { get; set; }
        public string Authority { get; set; }
        public string PublicNumber { get; set; }

        /// <summary>
        /// Reads the authority value and the company name through navigation properties inside the
        /// Select. It returns an IQueryable, so callers can filter or page before the query runs.
        /// </summary>
        public IQueryable<CompanyAuthorityModel> Get(IQueryable<CompanyAuthority> query)
        {
            return query.Select(each => new CompanyAuthorityModel()
            {
                CompanyId = each.CompanyId,
                Authority = each.Authority.Value,
                PublicNumber = each.PublicNumber,
                CompanyName = each.Company.Name
            });
        }
    }
}
