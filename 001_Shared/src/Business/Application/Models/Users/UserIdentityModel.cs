/*
 * Pairs a user's email address with their employee number.
 */
namespace Eclipse.Logbook.Application.Models.Users
{
    public class UserIdentityModel
    {
        public string Email { get; set; }
        public string EmployeeNumber { get; set; }
    }
}
