/*
 * Access kinds numbered from zero: None, Read, Write, Delete.
 */
namespace Eclipse.Logbook.Security
{
    public enum AccessTypes
    {
        None,
        Read,
        Write,
        Delete
    }
}
