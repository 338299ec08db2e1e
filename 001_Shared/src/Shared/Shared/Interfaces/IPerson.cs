/*
 * A person with name parts, alias, email and title. The employee number is read-only, and the
 * login id, address, and cell and home phone numbers come from methods.
 */
using Eclipse.Logbook.Application.Models.Login;

namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IPerson
    {
        int PersonId { get; set; }

        string Alias { get; set; }
        string Email { get; set; }
        string Title { get; set; }
        string FirstName { get; set; }
        string MiddleName { get; set; }
        string LastName { get; set; }
        string SuffixName { get; set; }
        string EmployeeNumber { get; }
        int GetLoginId();
        IAddress GetAddress();

        string GetCellPhoneNumber();
        string GetHomePhoneNumber();
    }
}
