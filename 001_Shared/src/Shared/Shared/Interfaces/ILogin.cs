/*
 * A login with a read-only id and a settable role.
 */
using Eclipse.Logbook.Application.Models.Login;

namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface ILogin
    {
        int LoginId { get; }
        RoleTypes Role { get; set; }
    }
}
