/*
 * An entity that stores its support levels as a plain integer.
 */
namespace Eclipse.Logbook.Entities.Interfaces
{
    public interface ProvidesSupport
    {
        int SupportLevels { get; set; }
    }
}
