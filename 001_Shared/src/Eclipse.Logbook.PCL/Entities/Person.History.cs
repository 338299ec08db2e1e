/*
 * Reads a person's records and shapes them for output. GetHistory merges duty changes, vehicle
 * joins and settings into one text of flux lines. The two query extensions map persons first to
 * data models and then to flat person models. ToDataModel runs the query and builds each model in
 * memory, so ToModel, which is built on it, also works on loaded objects and not in the database.
 * Missing related records give nulls or zeros in the flat model.
 */
namespace Eclipse.Logbook.Entities
{
    using Eclipse.Logbook.Application.Models.Persons;
    using Eclipse.Logbook.Data;
    using System;
    using System.Linq;

    public partial class Person
    {
        /// <summary>
        ///   The driver's duty changes, truck joins and releases and settings from fromUtc to toUtc (and those in force at
        ///   fromUtc) as flux lines, oldest first (by the record's time, column 7).
        /// </summary>
        public static string GetHistory(int personId, DateTime fromUtc, DateTime toUtc)
        {
            // Duty changes in the range, as chosen by ByPersonWithinRange.
            var dutyChanges = DataStore.Get<DutyChange>().ByPersonWithinRange(personId, fromUtc, toUtc);
            // ToList loads the joins now rather than when the records are built below.
            var joins = DataStore.Get<VehiclePerson>().ByPerson(personId).ByDateRange(fromUtc, toUtc, true).ToList();
            // Loads every setting up to toUtc, including those before fromUtc, so the next step
            // can find the values already in force.
            var settings = DataStore.Get<Setting>().Where(each => each.PersonId == personId && each.TimestampUtc <= toUtc).ToList();
            // Keeps each setting inside the range and, for each key, only the latest setting
            // before fromUtc. For example, key A set at 01:00 and 03:00 with fromUtc at 04:00
            // keeps only the 03:00 one, the value in force when the range opens.
            settings = settings.Where(each => each.TimestampUtc >= fromUtc)
                .Concat(settings.Where(each => each.TimestampUtc < fromUtc).GroupBy(each => each.Key).Select(each => each.OrderBy(setting => setting.TimestampUtc).Last())).ToList();

            // One join can give several lines through ToScoutRecords. The sequence stays lazy
            // until the sort and join below.
            var records = dutyChanges.Select(each => each.ToScoutRecord())
                .Concat(joins.SelectMany(each => each.ToScoutRecords()))
                .Concat(settings.Select(each => each.ToScoutRecord()));

            // Sorts with ordinal comparison, so lines follow the character codes of the time
            // column and not a culture's rules. Lines are joined with CRLF, and no records give an
            // empty string.
            return string.Join("\r\n", records.OrderBy(each => each.Split('|')[7], StringComparer.Ordinal));
        }
    }

    public static partial class PersonExtensions
    {
        /// <summary>
        /// ToList runs the query at once, and all the work after it happens in memory; the returned
        /// IQueryable only wraps that list.
        /// </summary>
        public static IQueryable<PersonDataModel> ToDataModel(this IQueryable<Person> query)
        {
            return query.ToList().Select(person =>
            {
                // Each lookup is made once per person and reused below, both for the value and for
                // the null checks.
                var employer = person.GetPrimaryEmployment();
                var company = person.GetPrimaryCompany();
                var homePhone = person.GetHomePhone();
                var cellPhone = person.GetCellPhone();

                // Login is null for a person without logins. Office comes from the employer and
                // PrimaryOffice from the company, and each is null when its source is missing.
                return new PersonDataModel
                {
                    Person = person,
                    Login = person.Logins.FirstOrDefault(),
                    Employer = employer,
                    Address = person.Address,
                    HomePhone = homePhone != null ? homePhone.Number : null,
                    CellPhone = cellPhone != null ? cellPhone.Number : null,
                    Company = company,
                    PrimaryOffice = company != null ? company.GetPrimaryOffice() : null,
                    Office = employer != null ? employer.Office : null,
                    DriversLicenseState = person.DriversLicenseState,
                    DriversLicenseNumber = person.DriversLicenseNumber
                };
            }).AsQueryable();
        }

        /// <summary>
        /// Built on ToDataModel, so this projection also runs in memory over loaded persons. Each
        /// guard below turns a missing login, address, employer, company or office into null, 0 or
        /// a default. For example, no login gives LoginId 0 and the RoleTypes default, and no
        /// employer gives VisibilityTypes.None.
        /// </summary>
        public static IQueryable<PersonModel> ToModel(this IQueryable<Person> query)
        {
            // Id is PersonId as text, and a null InvoiceOwnerId becomes 0. The office address
            // fields need both the office and its address to be present.
            return query.ToDataModel().Select(each => new PersonModel
            {
                PersonId = each.Person.PersonId,
                Id = each.Person.PersonId.ToString(),
                Email = each.Person.Email,
                PrefixName = each.Person.Title,
                FirstName = each.Person.FirstName,
                MiddleName = each.Person.MiddleName,
                LastName = each.Person.LastName,
                SuffixName = each.Person.SuffixName,
                HomePhone = each.HomePhone,
                CellPhone = each.CellPhone,
                LoginId = each.Login != null ? each.Login.LoginId : 0,
                Role = each.Login != null ? each.Login.Role : default(Application.Models.Login.RoleTypes),
                AddressLine1 = each.Address != null ? each.Address.AddressLine1 : null,
                AddressLine2 = each.Address != null ? each.Address.AddressLine2 : null,
                City = each.Address != null ? each.Address.City : null,
                State = each.Address != null ? each.Address.State : null,
                PostalCode = each.Address != null ? each.Address.PostalCode : null,
                Timezone = each.Address != null ? each.Address.Timezone : null,
                IsEmployed = each.Employer != null,
                EmployeeNumber = each.Employer != null ? each.Employer.EmployeeNumber : null,
                VisibilityType = each.Employer != null ? each.Employer.VisibilityType : Application.Models.Employments.VisibilityTypes.None,
                Title = each.Employer != null ? each.Employer.Title : null,
                EmploymentStart = each.Employer != null ? each.Employer.Start : (DateTime?)null,
                EmploymentFinish = each.Employer != null ? each.Employer.Finish : null,
                OfficePhoneExtension = each.Employer != null ? each.Employer.OfficePhoneExtension : null,
                DirectLineNumber = each.Employer != null ? each.Employer.GetDirectLineNumber() : null,
                CompanyId = each.Company != null ? each.Company.CompanyId : 0,
                CompanyName = each.Company != null ? each.Company.Name : null,
                OfficeId = each.Office != null ? each.Office.OfficeId : 0,
                RegionId = each.Office != null ? each.Office.RegionId : 0,
                OfficeCode = each.Office != null ? each.Office.CompanysOfficeCode : null,
                OfficeAddressLine1 = each.Office != null && each.Office.Address != null ? each.Office.Address.AddressLine1 : null,
                OfficeAddressLine2 = each.Office != null && each.Office.Address != null ? each.Office.Address.AddressLine2 : null,
                OfficeCity = each.Office != null && each.Office.Address != null ? each.Office.Address.City : null,
                OfficeState = each.Office != null && each.Office.Address != null ? each.Office.Address.State : null,
                OfficePostalCode = each.Office != null && each.Office.Address != null ? each.Office.Address.PostalCode : null,
                OfficeTimezone = each.Office != null && each.Office.Address != null ? each.Office.Address.Timezone : null,
                InvoiceOwnerId = each.Person.InvoiceOwnerId ?? 0,
                DriversLicenseState = each.DriversLicenseState,
                DriversLicenseNumber = each.DriversLicenseNumber
            });
        }
    }
}
