/*
 * Employment search fields covering ids, employee number, name, email, city and phone.
 */
namespace Eclipse.Logbook.Application.Models.Employments
{
    public class EmploymentCriteria
    {
        public int EmploymentId { get; set; }

        public int CompanyId { get; set; }

        public int PersonId { get; set; }

        public string EmployeeNumber { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        public string City { get; set; }

        public string Phone { get; set; }
    }
}
