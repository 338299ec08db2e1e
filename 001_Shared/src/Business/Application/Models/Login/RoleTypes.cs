/*
 * Login roles with explicit values from 0 to 8; no member has the value 3.
 */
namespace Eclipse.Logbook.Application.Models.Login
{
    public enum RoleTypes
    {
        User = 0,
        StaffManager = 1,
        Technician = 2,
        Accountant = 4,
        Device = 5,
        GlobalAuthority = 6,
        SiteAdmin = 7,
        QualityAssurance = 8
    }
}
