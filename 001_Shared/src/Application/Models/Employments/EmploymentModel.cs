/*
 * Carries the employment form and writes it onto an Employment entity. ApplyChanges checks the
 * employee number and office, then makes sure the number is unique within the office's company.
 * Next it either updates an existing employment (setting a password when the caller is a global
 * authority) or creates a new one and ends an earlier open employment. Finally it copies the
 * shared fields and returns the entity. The formatted properties turn the number and dates into
 * display text.
 */
using Eclipse.Logbook.Application.Models.Companies;
using Eclipse.Logbook.Application.Models.Persons;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;
using Eclipse.Plugin;
using Eclipse.Logbook.Types.Utility;
using System;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.Employments
{
    public class EmploymentModel
    {
        public Employment ApplyChanges()
        {
            // A missing employee number is rejected before any lookup.
            if (this.EmployeeNumber.IsNull()) { throw new Exception("Employee number is required."); }

            // When PersonId is zero or negative, the session's person is used instead. All of that
            // person's readable employments are loaded. current is null when EmploymentId is not
            // among them, and the rest of the method then treats the form as a new employment.
            var employments = Employment.Get().ByPerson(this.PersonId <= 0 ? LogbookSession.Current.PersonId : this.PersonId).WithSecurity(AccessTypes.Read).ToList();
            var current = employments.FirstOrDefault(each => each.EmploymentId == this.EmploymentId);

            // The office must exist, and its CompanyId scopes the employee-number check below.
            var office = DataModel<Office, OfficeModel>.Get(this.OfficeId);
            if (office == null)
            {
                throw new Exception("Office does not exist.");
            }

            // This search covers the whole company, not just this person's employments. A number
            // held by any other employment in the company therefore conflicts.
            var existing = Employment
                .Get()
                .ByCompany(office.CompanyId)
                .ByEmployeeNumber(this.EmployeeNumber)
                .FirstOrDefault();
            if (existing != null)
            {
                // A match is allowed only when it is the employment being edited. For example,
                // editing employment 7 whose own number is found (existing id 7) passes. A new
                // record whose number is already used throws.
                if (current == null || current.EmploymentId != existing.EmploymentId)
                {
                    throw new Exception("There is already an employee with that number.");
                }
            }

            int personId = this.PersonId <= 0
                ? LogbookSession.Current.PersonId
                : this.PersonId;

            var person = Person.Get(personId).WithSecurity(AccessTypes.Read).ToModel().FirstOrDefault();

            var securityProvider = ServiceLocator.Get<ISecurityProvider>();

            // A person not readable under the current security yields no model, and the method
            // stops here.
            if (person == null)
                throw new Exception("Invalid permission.");

            // Three paths follow. An existing employment with a global-authority caller may also
            // get a password, only if one is supplied and it has at least 5 characters ("abcd"
            // throws). An existing employment without that role skips both blocks and only has its
            // fields updated. A missing employment is created.
            if (current != null && LogbookSession.Current.Role.IsGlobalAuthority())
            {
                if (!this.Password.IsNull())
                {
                    if (this.Password.Length < 5) { throw new Exception("Password must be at least 5 characters."); }

                    securityProvider.SetPassword(current, this.Password);
                }
            }
            else if (current == null)
            {
                // The new employment takes the office, the default title, the number, the driver
                // flag and the resolved person id.
                current = DataStore.Add(new Employment[]
                {
                    new Employment()
                    {
                        OfficeId = office.OfficeId,
                        Title = LogbookSettings.DefaultEmploymentTitle,
                        EmployeeNumber = this.EmployeeNumber,
                        IsDriver = this.IsDriver,
                        EmployeePersonId = personId
                    }
                });

                // The employments list was loaded before the add, so the new row is not among the
                // candidates. Only the first open employment that started before this.Start is
                // ended. For example, one open since Jan 1 with a new Start of Mar 1 is finished
                // on Mar 1.
                var previous = employments.FirstOrDefault(each => !each.Finish.HasValue && each.Start < this.Start);
                if (previous != null)
                {
                    this.EndEmployment(previous, this.Start);
                }

            }

            current.EmployeeNumber = this.EmployeeNumber;
            // Visibility, office and title change only for staff managers or sessions whose
            // visibility, compared as its int value, is at least Managing. Other callers keep the
            // stored values.
            if (LogbookSession.Current.Role.IsStaffManager() || (int)LogbookSession.Current.VisibilityType >= (int)VisibilityTypes.Managing)
            {
                current.VisibilityType = this.VisibilityType;
                current.OfficeId = office.OfficeId;
                current.Title = this.Title;
            }
            current.OfficePhoneExtension = this.OfficePhoneExtension;

            // A direct line is created only when none exists. An existing line is not updated from
            // DirectLineNumber.
            if (current.DirectLine == null)
            {
                current.DirectLine = Phone.Desk(this.DirectLineNumber);
                DataStore.Add(current.DirectLine);
            }

            // Start and Finish are overwritten on every path, with whatever the form holds.
            current.IsEldExempt = this.IsEldExempt;
            current.Start = this.Start;
            current.Finish = this.Finish;

            return current;
        }

        /// <summary>
        /// Sets the finish date and closes every open vehicle assignment of the employee at that
        /// same date.
        /// </summary>
        private void EndEmployment(Employment employment, DateTime endDate)
        {
            employment.Finish = endDate;

            // Apply a finish to all vehicle person assignments
            foreach (var item in DataStore.Get<VehiclePerson>().Where(each => each.PersonId == employment.EmployeePersonId && each.FinishUtc == null))
            {
                item.FinishUtc = endDate;
            }
        }

        public string Id { get; set; }

        public int PersonId { get; set; }

        public string Authority { get; set; }

        public string PublicNumber { get; set; }

        public string Fleet { get; set; }

        public string Group { get; set; }

        public int EmploymentId { get; set; }

        public int CompanyId { get; set; }

        public string CompanyName { get; set; }

        public int OfficeId { get; set; }

        public string OfficeCity { get; set; }

        public string OfficeState { get; set; }

        public string OfficeAddressLine1 { get; set; }

        public string OfficeAddressLine2 { get; set; }

        public string OfficePhoneExtension { get; set; }

        public string DirectLineNumber { get; set; }

        public string EmployeeNumber { get; set; }

        public VisibilityTypes VisibilityType { get; set; }

        public string Title { get; set; }

        public DateTime Start { get; set; }

        public DateTime? Finish { get; set; }

        public string Password { get; set; }

        public bool IsDriver { get; set; }

        public bool IsEldExempt { get; set; }

        public string FormattedEmployeeNumber
        {
            get { return LogbookSettings.FormattedEmployeeNumber(EmployeeNumber); }
        }

        public string FormattedEmploymentStart
        {
            get { return Start.ToShortDateString(); }
        }

        /// <summary>
        /// Shows "Current" when there is no finish or it is not after Start. For example, Start Mar
        /// 1 with Finish Mar 1 gives "Current". Comparing a null Finish is false, so the explicit
        /// null test covers that case.
        /// </summary>
        public string FormattedEmploymentFinish
        {
            get
            {
                return Finish <= Start || Finish == null
                    ? "Current"
                    : Finish.Value.ToShortDateString();
            }
        }
    }
}
