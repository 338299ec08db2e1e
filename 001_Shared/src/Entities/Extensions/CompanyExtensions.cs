#region

using System.Linq;
using Eclipse.Logbook.Application.Models.Companies;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;

#endregion

namespace Eclipse.Logbook.Entities
{
    public static class CompanyExtensions
    {
        /// <summary>
        /// Projects each company to the small settings model, carrying only its id and the flag
        /// that blocks adding offices.
        /// </summary>
        public static IQueryable<CompanySettingModel> ToCompanySettings(this IQueryable<Company> query)
        {
            return query.Select(company => new CompanySettingModel
            {
                CompanyId = company.CompanyId,
                DisableAddOffices = company.DisableAddOffices
            });
        }

        public static IQueryable<Company> ByAuthority(this IQueryable<Company> query, string authority, string publicNumber)
        {
            // Both conditions must hold on the same authority entry; a company with the right
            // value on one entry and the right number on another does not match.
            return query.Where(company => company.Authorities.Any(each => each.Authority.Value == authority && each.PublicNumber == publicNumber));
        }
    }
}
