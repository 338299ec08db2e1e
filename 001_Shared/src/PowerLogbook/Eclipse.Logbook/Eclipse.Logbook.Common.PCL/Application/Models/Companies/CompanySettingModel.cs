/*
 * Holds a company's add-office setting and copies it onto a settings model read back for
 * CompanyId.
 */
using System.Linq;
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
            // The query is filtered with WithSecurity(AccessTypes.Read). When it yields no
            // settings nothing changes. The value is set on the returned model, and nothing here
            // saves it.
            CompanySettingModel settings = Company.Get(CompanyId).WithSecurity(AccessTypes.Read).ToCompanySettings().FirstOrDefault();
            if (settings != null)
            {
                settings.DisableAddOffices = DisableAddOffices;
            }
        }
    }
}
