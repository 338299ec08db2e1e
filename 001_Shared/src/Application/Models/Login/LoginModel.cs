/*
 * Holds registration form data. Save copies the name parts, email and password into a new
 * PersonModel and calls that model's Save. Created, RedirectPath, Message and Register are not
 * used by Save.
 */
using Eclipse.Logbook.Application.Models.Persons;

namespace Eclipse.Logbook.Application.Models.Login
{
    public class LoginModel
    {
        public void Save()
        {
            new PersonModel()
            {
                FirstName = this.FirstName,
                LastName = this.LastName,
                SuffixName = this.SuffixName,
                Email = this.Email,
                Password = this.Password
            }.Save();
        }

        public bool Created { get; set; }

        public string RedirectPath { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string SuffixName { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public string Message { get; set; }

        public string Register { get; set; }
    }
}
