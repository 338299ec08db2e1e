/*
 * Marker interface with no members, implemented to tag a type.
 */
namespace Eclipse.Logbook.OData
{
    public interface IsODataClientContext
    {
    }
}
