/*
 * Defines the Person entity and the query helpers built on it. People are linked to logins,
 * phones, licences and employments, and most lookups treat the first item of a list as the primary
 * one. The primary employment is central: it supplies the employee number, company, visibility,
 * the anonymous export fields and, through the employment lists, the manager queries. CreateLogin
 * and CreateTrialLicense write new rows through DataStore. PersonExtensions turns a Person query
 * into identity and session models through ToDataModel.
 */
namespace Eclipse.Logbook.Entities
{
    using Eclipse.Logbook.Application.Models.Employments;
    using Eclipse.Logbook.Application.Models.Users;
    using Eclipse.Logbook.Configuration;
    using Eclipse.Logbook.Data;
    using Eclipse.Logbook.Entities.Interfaces;
    using Eclipse.Logbook.Exceptions;
    using Eclipse.Logbook.Extensions;
    using Eclipse.Logbook.Security;
    using Eclipse.Logbook.Shared.Interfaces;
    using Eclipse.Plugin;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class Person : BaseEntity<Person>, IPerson, IsCustomer, IsSeller, IsBillable, HasVehicles
    {
        /// <summary>
        /// Holds four titles plus an empty string as a fifth entry.
        /// </summary>
        public static string[] Titles = new List<string> { "Mr.", "Ms.", "Mrs.", "Miss", "" }.ToArray();

        /// <summary>
        /// Starts every collection as an empty list, so Any, First and FirstOrDefault in the
        /// members below work on a new Person instead of failing on null.
        /// </summary>
        public Person()
        {
            Phones = new List<Phone>();
            Licenses = new List<License>();
            Employers = new List<Employment>();
            DeviceCrewMembers = new List<DeviceCrewMember>();
            JoinedVehicles = new List<VehiclePerson>();
            Logins = new List<Login>();
            Settings = new List<Setting>();
        }

        /// <summary>
        /// Returns the people whose employments have at least one employee. A null officeId drops
        /// the office filter and returns managers from all offices. DistinctBy on Employee means a
        /// person with several such employments appears once.
        /// </summary>
        public static IQueryable<Person> GetManagersByOffice(int? officeId)
        {
            return DataStore.Get<Employment>().Where(each => each.Employees.Count > 0 && (officeId == null || each.Office.OfficeId == officeId))
                                   .DistinctBy(each => each.Employee)
                                   .Select(each => each.Employee)
                                   .AsQueryable();
        }

        /// <summary>
        /// Same as GetManagersByOffice, but matches on the region of the employment's office, and
        /// the region id is required.
        /// </summary>
        public static IQueryable<Person> GetManagersByRegion(int regionId)
        {
            return DataStore.Get<Employment>().Where(each => each.Employees.Count > 0 && each.Office.Region.RegionId == regionId)
                                   .DistinctBy(each => each.Employee)
                                   .Select(each => each.Employee)
                                   .AsQueryable();
        }

        /// <summary>
        /// Same as GetManagersByOffice, but matches on the CompanyId of the employment's office.
        /// </summary>
        public static IQueryable<Person> GetManagersByCompany(int companyId)
        {
            return DataStore.Get<Employment>().Where(each => each.Employees.Count > 0 && each.Office.CompanyId == companyId)
                                   .DistinctBy(each => each.Employee)
                                   .Select(each => each.Employee)
                                   .AsQueryable();
        }

        public static string GetHistory(int personId)
        {
            // Uses a window from 15 days before now up to now, both in UTC, and passes it to the
            // three-argument GetHistory.
            return GetHistory(personId, DateTime.UtcNow.AddDays(-15), DateTime.UtcNow);
        }

        public int PersonId { get; set; }
        public string Alias { get; set; }
        public string Email { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string SuffixName { get; set; }
        public Address Address { get; set; }
        public int? AddressId { get; set; }
        public Customer Customer { get; set; }
        public int? CustomerId { get; set; }
        public InvoiceOwner InvoiceOwner { get; set; }
        public int? InvoiceOwnerId { get; set; }
        public Seller Seller { get; set; }
        public int? SellerId { get; set; }
        public CardOwner CardOwner { get; set; }
        public int? CardOwnerId { get; set; }
        public VehicleOwner VehicleOwner { get; set; }
        public int? VehicleOwnerId { get; set; }
        public List<Login> Logins { get; set; }
        public List<Phone> Phones { get; set; }
        public List<Employment> Employers { get; set; }
        public List<License> Licenses { get; set; }
        public List<DeviceCrewMember> DeviceCrewMembers { get; set; }
        public List<VehiclePerson> JoinedVehicles { get; set; }
        public List<Setting> Settings { get; set; }

        public string DriversLicenseState { get; set; }
        public string DriversLicenseNumber { get; set; }

        /// <summary>
        /// Adds the title in parentheses after the name without title. For example, Ann, Lee,
        /// suffix Jr and title Ms. give "Ann Lee, Jr (Ms.)".
        /// </summary>
        public string FullName
        {
            get
            {
                var name = FullNameWithoutTitle;

                if (!string.IsNullOrEmpty(Title))
                {
                    name = name + " (" + Title + ")";
                }

                return name;
            }
        }

        /// <summary>
        /// Builds the name from FirstName and adds each non-empty part in turn. Middle and last
        /// names are joined by a space, and the suffix by a comma. If FirstName is null, C#
        /// concatenation treats it as empty, so only last name "Lee" gives " Lee" with a leading
        /// space.
        /// </summary>
        public string FullNameWithoutTitle
        {
            get
            {
                var name = FirstName;

                if (!string.IsNullOrEmpty(MiddleName))
                {
                    name = name + " " + MiddleName;
                }

                if (!string.IsNullOrEmpty(LastName))
                {
                    name = name + " " + LastName;
                }

                if (!string.IsNullOrEmpty(SuffixName))
                {
                    name = name + ", " + SuffixName;
                }

                return name;
            }
        }

        /// <summary>
        ///   The primary employee number
        /// </summary>
        public string EmployeeNumber
        {
            // Returns an empty string, not null, when the person has no employment.
            get
            {
                var employment = GetPrimaryEmployment();

                if (employment == null)
                {
                    return string.Empty;
                }

                return employment.EmployeeNumber;
            }
        }

        /// <summary>
        /// Returns 0 when there are no logins. Otherwise it returns the id of the first login in
        /// list order, even when there are several.
        /// </summary>
        public int GetLoginId()
        {
            if (!Logins.Any())
            {
                return 0;
            }

            return Logins.First().LoginId;
        }

        public IAddress GetAddress()
        {
            return Address;
        }

        /// <summary>
        /// The description is the seller name, which is FullName, title included.
        /// </summary>
        public string GetDescription()
        {
            return GetSellerName();
        }

        /// <summary>
        /// Returns the number of the first phone in list order, whatever its type, or an empty
        /// string when there are none.
        /// </summary>
        public string GetContact()
        {
            if (!Phones.Any())
            {
                return string.Empty;
            }

            return Phones.First().Number;
        }

        public Address GetPrimaryAddress()
        {
            return Address;
        }

        public string GetSellerName()
        {
            return FullName;
        }

        /// <summary>
        /// True exactly when Employers is not empty, because the primary employment is just its
        /// first item.
        /// </summary>
        public bool HasEmployment()
        {
            return GetPrimaryEmployment() != null;
        }

        /// <summary>
        /// Follows primary employment, then Office, then Company. Returns null when there is no
        /// employment.
        /// </summary>
        public Company GetPrimaryCompany()
        {
            var employment = GetPrimaryEmployment();
            if (employment != null)
            {
                return employment.Office.Company;
            }

            return null;
        }

        /// <summary>
        /// Primary means the first item in Employers list order, with no other ranking. It returns
        /// null when the list is empty. EmployeeNumber, GetPrimaryCompany, GetEmploymentVisibility
        /// and ToAnonymous all rely on this choice.
        /// </summary>
        public Employment GetPrimaryEmployment()
        {
            var employment = Employers.FirstOrDefault();
            if (employment != null)
            {
                return employment;
            }

            return null;
        }

        /// <summary>
        /// Returns the first phone in list order that is typed home or main (any case) or is not a
        /// cell, so any landline counts whatever its type. For example, with [cell "Home", landline
        /// "Office"] the cell comes first, and it is the one returned.
        /// </summary>
        public Phone HomePhone
        {
            get
            {
                var homePhone = Phones.FirstOrDefault(p => p.Type.ToLower() == "home" || p.Type.ToLower() == "main" || !p.IsCell);
                return homePhone;
            }
        }

        /// <summary>
        /// Returns the first phone flagged IsCell, or null when there is none.
        /// </summary>
        public Phone CellPhone
        {
            get
            {
                var cellPhone = Phones.FirstOrDefault(p => p.IsCell);
                return cellPhone;
            }
        }

        /// <summary>
        /// Uses the same rule as HomePhone.
        /// </summary>
        public Phone GetHomePhone()
        {
            var homePhone = Phones.FirstOrDefault(p => p.Type.ToLower() == "home" || p.Type.ToLower() == "main" || !p.IsCell);
            return homePhone;
        }

        public Phone GetCellPhone()
        {
            var homePhone = Phones.FirstOrDefault(p => p.IsCell);
            return homePhone;
        }

        /// <summary>
        /// Returns an empty string instead of null when there is no cell phone.
        /// </summary>
        public string GetCellPhoneNumber()
        {
            var phone = GetCellPhone();
            if (phone == null)
            {
                return string.Empty;
            }
            return phone.Number;
        }

        /// <summary>
        /// Returns an empty string instead of null when no phone matches the home rule.
        /// </summary>
        public string GetHomePhoneNumber()
        {
            var phone = GetHomePhone();
            if (phone == null)
            {
                return string.Empty;
            }
            return phone.Number;
        }

        /// <summary>
        /// Returns VisibilityTypes.None when there is no employment.
        /// </summary>
        public VisibilityTypes GetEmploymentVisibility()
        {
            var employment = GetPrimaryEmployment();

            if (employment == null)
            {
                return VisibilityTypes.None;
            }

            return employment.VisibilityType;
        }

        /// <summary>
        /// Builds one of two anonymous shapes. includeContact adds the name, first address line and
        /// phone fields to the shared employment fields. RegionName comes from the company's
        /// primary office, while OfficeCode comes from the employment's own office, so the two can
        /// describe different offices. Violations are only counted when includeViolations is true
        /// and an employment exists; otherwise the count is 0.
        /// </summary>
        public object ToAnonymous(bool includeContact = false, bool includeViolations = false)
        {
            var company = GetPrimaryCompany();
            var office = company?.GetPrimaryOffice();
            var employment = GetPrimaryEmployment();

            if (includeContact)
            {
                return new
                {
                    LastNameCommaFirstName = LastName + ", " + FirstName,
                    FirstName,
                    LastName,
                    HomeAddress = (Address != null ? Address.AddressLine1 : ""),
                    HomePhone = (GetHomePhone() != null ? GetHomePhone().Number : ""),
                    CellPhone = (GetCellPhone() != null ? GetCellPhone().Number : ""),
                    CompanyName = company?.Name,
                    OfficeCode = employment?.Office.CompanysOfficeCode,
                    RegionName = office?.Region.Name,
                    FleetName = employment?.Fleet,
                    EmploymentGroup = employment?.Group,
                    HomeFullAddress = (Address != null ? Address.GetFullAddress() : ""),
                    ViolationCount = (includeViolations && employment != null ? employment.Violations.Count() : 0),
                    Manager = (employment?.Manager != null ? employment.Manager.Employee.LastName + ", " + employment.Manager.Employee.FirstName : "")
                };
            }
            else
            {
                return new
                {
                    CompanyName = company?.Name,
                    OfficeCode = employment?.Office.CompanysOfficeCode,
                    RegionName = office?.Region.Name,
                    FleetName = employment?.Fleet,
                    EmploymentGroup = employment?.Group,
                    HomeFullAddress = (Address != null ? Address.GetFullAddress() : ""),
                    ViolationCount = (includeViolations && employment != null ? employment.Violations.Count() : 0),
                    Manager = (employment?.Manager != null ? employment.Manager.Employee.LastName + ", " + employment.Manager.Employee.FirstName : "")
                };
            }
        }

        /// <summary>
        /// Returns Alias unless the IsNull extension reports it missing, in which case FirstName is
        /// used.
        /// </summary>
        public string GetAlias()
        {
            if (!Alias.IsNull())
            {
                return Alias;
            }

            return FirstName;
        }

        /// <summary>
        /// A Person is never a service rep; this method always returns false.
        /// </summary>
        public bool IsServiceRep()
        {
            return false;
        }

        /// <summary>
        /// Adds a trial licence for this person that expires the given number of days after
        /// creation, both times in UTC. For example, 30 gives an expiry 30 days from now, and 0
        /// makes it expire at the moment it is created. The method returns whatever DataStore.Add
        /// returns.
        /// </summary>
        public License CreateTrialLicense(int days)
        {
            var license = DataStore.Add(new License
            {
                EndUser = this,
                EndUserPersonId = PersonId,
                CreationDate = DateTime.UtcNow,
                Expires = DateTime.UtcNow.AddDays(days),
                IsTrial = true
            });

            return license;
        }

        /// <summary>
        /// Both checks run before anything is added, so a short password or an email already in use
        /// throws without creating a Login. Passwords shorter than 3 characters are rejected. The
        /// email check compares against every Person returned by Get(). After the Login is added,
        /// this person's Email is replaced and the password is set on the new login through the
        /// ISecurityProvider found by ServiceLocator.
        /// </summary>
        public Login CreateLogin(string email, string password)
        {
            if (password.Length < 3)
            {
                throw new PasswordTooShortException();
            }
            if (Get().ByEmail(email).Any())
            {
                throw new Exception(LogbookLocalization.EmailInUse);
            }
            var user = DataStore.Add(new Login
            {
                Person = this,
                PersonId = PersonId
            });

            Email = email;

            ServiceLocator.Get<ISecurityProvider>().SetPassword(user, password);
            return user;
        }
    }

    public static partial class PersonExtensions
    {
        /// <summary>
        /// Compares the email by exact equality; no trimming or case change happens here.
        /// </summary>
        public static IQueryable<Person> ByEmail(this IQueryable<Person> query, string email)
        {
            return query.Where(each => each.Email == email);
        }

        /// <summary>
        /// Projects each row from ToDataModel to its email and employee number. The employee number
        /// is empty when the row has no Employer.
        /// </summary>
        public static IQueryable<UserIdentityModel> ToIdentity(this IQueryable<Person> query)
        {
            return query.ToDataModel()
                        .Select(each => new UserIdentityModel
                                        {
                                            Email = each.Person.Email,
                                            EmployeeNumber = each.Employer != null ? each.Employer.EmployeeNumber : string.Empty
                                        });
        }

        /// <summary>
        /// Fills a session from the row's login, person, company, employer and office. Missing
        /// nullable ids and missing related entities become 0, missing strings become empty, and a
        /// missing employer gives VisibilityTypes.None. The timezone comes from the office's
        /// address.
        /// </summary>
        public static IQueryable<LogbookSession> ToSession(this IQueryable<Person> query)
        {
            return query.ToDataModel()
                        .Select(each => new LogbookSession
                        {
                            Login = each.Login,
                            LoginId = each.Login.LoginId,
                            PersonId = each.Person.PersonId,
                            Role = each.Login.Role,
                            Email = each.Person.Email,
                            FirstName = each.Person.FirstName,
                            LastName = each.Person.LastName,
                            InvoiceOwnerId = each.Person.InvoiceOwnerId ?? 0,
                            VehicleOwnerId = each.Person.VehicleOwnerId ?? 0,
                            CompanyId = each.Company != null ? each.Company.CompanyId : 0,
                            CompanyVehicleOwnerId = each.Company != null && each.Company.VehicleOwnerId != null ? each.Company.VehicleOwnerId.Value : 0,
                            EmploymentId = each.Employer != null ? each.Employer.EmploymentId : 0,
                            EmployeeNumber = each.Employer != null ? each.Employer.EmployeeNumber : string.Empty,
                            VisibilityType = each.Employer != null ? each.Employer.VisibilityType : VisibilityTypes.None,
                            OfficeId = each.Office != null ? each.Office.OfficeId : 0,
                            RegionId = each.Office != null ? each.Office.RegionId : 0,
                            Timezone = each.Office != null ? each.Office.Address.Timezone : string.Empty
                        });
        }
    }
}
