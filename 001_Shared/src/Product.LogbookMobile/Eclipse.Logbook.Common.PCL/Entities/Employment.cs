/*
 * Employment entity linking a person to an office, an optional manager, a direct-line phone and
 * lists of days, violations and employees. ApplySecurity narrows queries using the current
 * LogbookSession, and a few helpers derive display values.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Shared.Interfaces;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Application.Models.Login;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Enumerations;
using Eclipse.Logbook.Application.Models.Employments;
using System.Linq.Expressions;
using System.Linq;

namespace Eclipse.Logbook.Entities
{
	public class Employment : BaseEntity<Employment>, IEmployment, HasPassword
	{
		/// <summary>
		/// Collections start empty, so callers can add to a new instance without checking for null.
		/// </summary>
		public Employment()
		{
			Days = new List<EmploymentDay>();
			Employees = new List<Employment>();
			Violations = new List<Violation>();
		}
		
		/// <summary>
		/// The checks run in order and the first match wins. Unauthenticated sessions get at most
		/// one row and site admins get everything. Company-visibility sessions get rows whose
		/// office is in their company, device roles get everything, and anyone else gets only their
		/// own employments. A company-visibility device is therefore limited to its company.
		/// </summary>
		public override IQueryable<Employment> ApplySecurity(IQueryable<Employment> source, AccessTypes permissionType)
		{
			if (LogbookSession.Current.IsAuthenticated == false)
			{
				return source.Take(1);
			}
			else if (LogbookSession.Current.Role == RoleTypes.SiteAdmin)
			{
				return source;
			}
			else if (LogbookSession.Current.VisibilityType == VisibilityTypes.Company)
			{
				// The query captures this local, so it uses the company id read now rather than
				// reading the session when the query runs.
				var companyId = LogbookSession.Current.CompanyId;
				return source.Where(each => each.Office.CompanyId == companyId);
			}
			else if (LogbookSession.Current.Role.IsDevice())
			{
				return source;
			}
			else
			{
				var personId = LogbookSession.Current.PersonId;
				return source.Where(each => each.EmployeePersonId == personId);
			}
		}
		
		public string Password
		{
			get;
			set;
		}
		
		public int EmploymentId
		{
			get;
			set;
		}
		
		public Person Employee
		{
			get;
			set;
		}
		
		public int EmployeePersonId
		{
			get;
			set;
		}
		
		public Employment Manager
		{
			get;
			set;
		}
		
		public int? ManagerEmploymentId
		{
			get;
			set;
		}
		
		public Office Office
		{
			get;
			set;
		}
		
		public int OfficeId
		{
			get;
			set;
		}
		
		public string Title
		{
			get;
			set;
		}
		
		public string Group
		{
			get;
			set;
		}
		
		public string Fleet
		{
			get;
			set;
		}
		
		public string OfficePhoneExtension
		{
			get;
			set;
		}
		
		public Phone DirectLine
		{
			get;
			set;
		}
		
		public int? DirectLinePhoneId
		{
			get;
			set;
		}
		
		public bool CanEditSelf
		{
			get;
			set;
		}
		
		public DateTime Start
		{
			get;
			set;
		}
		
		public DateTime? Finish
		{
			get;
			set;
		}
		
		public DateTime? FinishTimestamp
		{
			get
			{
				// Returns one day after Finish, or null while Finish is unset. EmploymentDay
				// relies on that null to pick active employments.
				return Finish.HasValue ? Finish.Value.AddDays(1) : Finish;
			}
		}
		
		public bool IsDriver
		{
			get;
			set;
		}
		
		public bool IsEldExempt
		{
			get;
			set;
		}
		
		public string KeyCode
		{
			get;
			set;
		}
		
		public string EmployeeNumber
		{
			get;
			set;
		}
		
		public VisibilityTypes VisibilityType
		{
			get;
			set;
		}
		
		public List<EmploymentDay> Days
		{
			get;
			set;
		}
		
		public List<Violation> Violations
		{
			get;
			set;
		}
		
		public List<Employment> Employees
		{
			get;
			set;
		}
		
		public string GetDirectLineNumber()
		{
			return DirectLine != null ? DirectLine.Number : string.Empty;
		}
		
		public bool GetIsDriver()
		{
			// True when the flag is set or the title equals "driver" ignoring case, such as
			// "Driver" or "DRIVER"; ToLower uses the current culture.
			return IsDriver || (string.IsNullOrEmpty(Title) == false && Title.ToLower() == "driver");
		}
		
		public Company GetCompany()
		{
			return Office != null ? Office.Company : null;
		}
	}
}
