/*
 * Exposes settable latitude and longitude values as doubles.
 */
namespace Eclipse.Logbook.Interfaces
{
    public interface HasLocation
    {
        double Latitude { get; set; }
        double Longitude { get; set; }
    }
}
