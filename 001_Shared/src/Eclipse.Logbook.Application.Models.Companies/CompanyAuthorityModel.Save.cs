/*
 * Saves a company's public number under an authority, looked up by its value. It adds the
 * company-authority link only when that pair does not yet exist, then commits through
 * DataStore.Save.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Companies
{
    public partial class CompanyAuthorityModel
    {
        public void Save()
        {
            var authority = DataStore.Get<Authority>().FirstOrDefault(each => each.Value == Authority);
            // An unknown authority value stops the save before anything is added.
            if (authority == null)
            {
                throw new Exception("Authority does not exist.");
            }

            // Reusing an existing pair means that repeated saves update one row rather than adding
            // duplicates.
            var companyAuthority = DataStore.Get<CompanyAuthority>().FirstOrDefault(each => each.CompanyId == CompanyId && each.AuthorityId == authority.AuthorityId)
                ?? DataStore.Add(new CompanyAuthority { CompanyId = CompanyId, AuthorityId = authority.AuthorityId, Authority = authority });

            companyAuthority.PublicNumber = PublicNumber;
            DataStore.Save();
        }
    }
}
