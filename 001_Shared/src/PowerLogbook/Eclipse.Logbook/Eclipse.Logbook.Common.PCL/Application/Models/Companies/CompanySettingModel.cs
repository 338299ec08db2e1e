/*
 * Copies the DisableAddOffices flag onto the company found by CompanyId, passing the lookup
 * through WithSecurity for write access, then calls DataStore.Save.
 */
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Application.Models.Companies
{
    public class CompanySettingModel
    {
        public int CompanyId { get; set; }

        public bool DisableAddOffices { get; set; }

        public void ApplyChanges()
        {
            Company company = Company.Get(CompanyId).WithSecurity(AccessTypes.Write).FirstOrDefault();
            // When no company comes back, nothing is changed or saved, and the caller gets no
            // signal.
            if (company != null)
            {
                company.DisableAddOffices = DisableAddOffices;
                DataStore.Save();
            }
        }
    }
}
