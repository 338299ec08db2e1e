/*
 * Exposes a settable RoleTypes value for any type that carries a role.
 */
namespace Eclipse.Logbook.Application.Models.Login
{
    public interface IHasRole
    {
        RoleTypes Role { get; set; }
    }
}
