/*
 * An employment record with a visibility scope, employee number, title, phone extension, a start
 * with an optional finish, and the office id. The direct line number comes from a method.
 */
using System;
using Eclipse.Logbook.Application.Models.Employments;

namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IEmployment
    {
        int EmploymentId { get; set; }
        VisibilityTypes VisibilityType { get; set; }

        string EmployeeNumber { get; set; }
        string Title          { get; set; }
        string OfficePhoneExtension { get; set; }
        string GetDirectLineNumber();

        DateTime Start { get; set; }
        DateTime? Finish { get; set; }
        int OfficeId { get; set; }
    }
}
