/*
 * Holds sign-in input: authority position, public number, driver ID number and email.
 */
namespace Eclipse.Logbook.Application.Controller
{
    public class SignInUserInput
    {
        public int AuthorityPosition { get; set; }
        public string PublicNumber { get; set; }
        public string DriverIdNumber { get; set; }
        public string Email { get; set; }
    }
}
