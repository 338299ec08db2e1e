/*
 * Turns a Login entity into a ValidationResponse credential result.
 */
namespace Eclipse.Logbook.Types.Interfaces
{
    public interface IAuthenticationService
    {
        ValidationResponse GetCredential(Entities.Login login);
    }
}
