/*
 * Marker interface with no members; a type opts in by implementing it.
 */
namespace Eclipse.Logbook.Entities.Interfaces
{
    public interface IsBillable
    {
    }
}
