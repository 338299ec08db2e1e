namespace Eclipse.Logbook.Types.Interfaces
{
    public interface IAuthenticationService
    {
        ValidationResponse GetCredential(Login login);
    }
}
