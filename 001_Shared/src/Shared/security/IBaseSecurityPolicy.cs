/*
 * Marker interface for security policies; it declares no members.
 */
namespace Eclipse.Logbook.Security
{
    public interface IBaseSecurityPolicy
    {
    }
}
