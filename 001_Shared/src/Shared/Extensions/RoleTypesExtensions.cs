/*
 * Adds one test per role to RoleTypes. Each test is true only for its own enum value, so callers
 * can write role.IsDevice() instead of comparing.
 */
using Eclipse.Logbook.Application.Models.Login;

namespace Eclipse.Logbook.Extensions
{
    public static class RoleTypesExtensions
    {
        public static bool IsDevice(this RoleTypes role)
        {
            return role == RoleTypes.Device;
        }

        public static bool IsSiteAdmin(this RoleTypes role)
        {
            return role == RoleTypes.SiteAdmin;
        }

        public static bool IsStaffManager(this RoleTypes role)
        {
            return role == RoleTypes.StaffManager;
        }

        public static bool IsGlobalAuthority(this RoleTypes role)
        {
            return role == RoleTypes.GlobalAuthority;
        }
    }
}
