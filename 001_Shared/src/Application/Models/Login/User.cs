/*
 * Minimal user record with id, email and password.
 */
using Eclipse.Logbook.Shared.Interfaces;

namespace Eclipse.Logbook.Application.Models.Login
{
    public class User : HasPassword
    {
        public string Id { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }
    }
}
