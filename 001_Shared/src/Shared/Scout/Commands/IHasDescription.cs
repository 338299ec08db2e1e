/*
 * Exposes a read-only Description string.
 */
namespace Eclipse.Logbook.Scout.Commands
{
    public interface IHasDescription
    {
        string Description { get; }
    }
}
