/*
 * Exposes a settable integer Id.
 */
namespace Eclipse.Logbook.Interfaces
{
    public interface HasIdentity
    {
        int Id {get;set;}
    }
}
