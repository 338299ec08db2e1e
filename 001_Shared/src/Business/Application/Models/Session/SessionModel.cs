namespace Eclipse.Logbook.Application.Models.Session
{
    /// <summary>
    /// A sign-in: an email and password, or an employee number (Identity) at a company (Domain, its public number) and password.
    /// </summary>
    public class SessionModel
    {
        public SessionModel()
        {
        }

        public SessionModel(string identity, string password)
        {
            Identity = identity;
            Password = password;
        }

        public SessionModel(string identity, string domain, string password)
        {
            Identity = identity;
            Domain = domain;
            Password = password;
        }

        public string Domain { get; set; }
        public string Identity { get; set; }
        public string Password { get; set; }
    }
}
