/*
 * Permission levels numbered from zero in declaration order, from None to Admin.
 */
namespace Eclipse.Logbook.Enumerations
{
    public enum PermissionLevels
    {
        None,
        PartialRead,
        FullRead,
        PartialWrite,
        FullWrite,
        Admin
    }
}
