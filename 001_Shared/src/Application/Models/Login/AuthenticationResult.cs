/*
 * Pairs a token string with a LogbookSession.
 */
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Application.Models.Login
{
    public class AuthenticationResult
    {
        public string Token { get; set; }
        public LogbookSession Session { get; set; }
    }
}
