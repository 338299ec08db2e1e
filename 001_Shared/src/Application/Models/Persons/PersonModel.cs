/*
 * Flat person record combining identity, contact, address, employment, office and role fields. It
 * serves the data-model interface by delegating query projection to the ToModel extension. It also
 * provides name helpers that split a "last, suffix" string and assemble display names, plus small
 * accessors that expose name, contact and home address to the invoice and address interfaces.
 */
using System;
using System.Linq;

using Eclipse.Logbook.Application.Models.Accounting;
using Eclipse.Logbook.Application.Models.Addresses;
using Eclipse.Logbook.Application.Models.Employments;
using Eclipse.Logbook.Application.Models.Login;
using Eclipse.Logbook.Application.Models.Persons;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Types.Utility;

namespace Eclipse.Logbook.Application.Models.Persons
{
    public partial class PersonModel : HasInvoices, IHasAddress, IDataModel<Person, PersonModel>
    {
        #region | IDataModel |

        /// <summary>
        /// Delegates the whole projection to the ToModel extension on the query.
        /// </summary>
        public virtual IQueryable<PersonModel> Get(IQueryable<Person> query)
        {
            return query.ToModel();
        }

        /// <summary>
        /// Returns the numeric PersonId, not the string Id.
        /// </summary>
        public int GetId()
        {
            return PersonId;
        }

        /// <summary>
        /// For example, "Smith, Jr" gives LastName "Smith" and SuffixName "Jr". With more commas
        /// only the first and last pieces are kept: "Smith, A, Jr" drops "A". Without a comma
        /// SuffixName keeps its previous value, and a null value throws.
        /// </summary>
        public void SetLastNameAndSuffix(string value)
        {
            if (value.Contains(","))
            {
                LastName = value.Split(',').First().Trim();
                SuffixName = value.Split(',').Last().Trim();
            }
            else
            {
                LastName = value;
            }
        }

        /// <summary>
        /// The separator is always added, so an empty suffix gives "Smith, ".
        /// </summary>
        public string LastNameAndSuffix
        {
            get { return LastName + ", " + SuffixName; }
        }

        /// <summary>
        /// Each optional part is added only when non-empty. For example, John, Q, Smith and Jr give
        /// "John Q Smith, Jr". FirstName is not checked, so a null first name yields " Smith".
        /// </summary>
        public string FullName
        {
            get
            {
                string name = FirstName;
                if (!string.IsNullOrEmpty(MiddleName))
                {
                    name += " " + MiddleName;
                }

                if (!string.IsNullOrEmpty(LastName))
                {
                    name += " " + LastName;
                }

                if (!string.IsNullOrEmpty(SuffixName))
                {
                    name += ", " + SuffixName;
                }

                return name;
            }
        }

        public string FormattedEmployeeNumber
        {
            get { return LogbookSettings.FormattedEmployeeNumber(EmployeeNumber); }
        }

        #endregion

        public int PersonId { get; set; }

        public string Id { get; set; }

        public string Email { get; set; }

        public string PrefixName { get; set; }

        public string FirstName { get; set; }

        public string MiddleName { get; set; }

        public string LastName { get; set; }

        public string SuffixName { get; set; }

        public string HomePhone { get; set; }

        public string CellPhone { get; set; }

        public int OfficeId { get; set; }

        public int RegionId { get; set; }

        public int CompanyId { get; set; }

        public VisibilityTypes VisibilityType { get; set; }

        public string EmployeeNumber { get; set; }

        public bool IsEmployed { get; set; }

        public int LoginId { get; set; }

        public string AddressLine1 { get; set; }

        public string AddressLine2 { get; set; }

        public string PostalCode { get; set; }

        public string Password { get; set; }

        public string State { get; set; }

        public string City { get; set; }

        public string Timezone { get; set; }

        public RoleTypes Role { get; set; }

        public string CompanyName { get; set; }

        public string OfficeCode { get; set; }

        public string OfficeCity { get; set; }

        public string OfficeState { get; set; }

        public string OfficeAddressLine1 { get; set; }

        public string OfficeAddressLine2 { get; set; }

        public string OfficePostalCode { get; set; }

        public string OfficePhoneExtension { get; set; }

        public string OfficeTimezone { get; set; }

        public DateTime? EmploymentStart { get; set; }

        public DateTime? EmploymentFinish { get; set; }

        public DateTime? LastTrailDate { get; set; }

        public string Title { get; set; }

        public int InvoiceOwnerId { get; set; }

        public string DirectLineNumber { get; set; }

        public string DriversLicenseState { get; set; }

        public string DriversLicenseNumber { get; set; }

        /// <summary>
        /// Empty text when there is no start date.
        /// </summary>
        public string FormattedEmploymentStart
        {
            get { return this.EmploymentStart.HasValue ? this.EmploymentStart.Value.ToShortDateString() : ""; }
        }

        /// <summary>
        /// "Current" when there is no finish date.
        /// </summary>
        public string FormattedEmploymentFinish
        {
            get { return this.EmploymentFinish.HasValue ? this.EmploymentFinish.Value.ToShortDateString() : "Current"; }
        }

        public string GetName()
        {
            return this.FullName;
        }

        /// <summary>
        /// Returns the home phone, never the cell phone.
        /// </summary>
        public string GetContact()
        {
            return this.HomePhone;
        }

        /// <summary>
        /// Only the first address line is returned.
        /// </summary>
        public string HomeAddress { get { return this.AddressLine1; } }
    }
}
