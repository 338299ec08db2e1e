/*
 * Request bound to the "credential" route and sent as GET, since this constructor leaves the base
 * POST flag false; a successful reply is deserialized as LogbookCredential.
 */
using Eclipse.Logbook.Shared.Domain;

namespace Eclipse.Logbook.Shared.WebRequests
{
    public class LogbookCredentialRequest : LogbookWebRequest<LogbookCredential>
    {
        public LogbookCredentialRequest() :
            base("credential")
        {
        }

        public string Authority { get; set; }

        public string PublicNumber { get; set; }

        public int CompanyId { get; set; }

        public string Password { get; set; }

        public string EmployeeNumber { get; set; }

        public string Email { get; set; }
    }
}
