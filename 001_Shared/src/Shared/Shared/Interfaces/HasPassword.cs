/*
 * Exposes a settable Password string, the type that ISecurityProvider's SetPassword and
 * CheckPassword take.
 */
namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface HasPassword
    {
        string Password { get; set; }
    }
}
