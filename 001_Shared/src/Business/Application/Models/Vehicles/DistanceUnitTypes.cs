/*
 * Distance units. Miles is 0, so it is the enum's default value.
 */
namespace Eclipse.Logbook.Application.Models.Vehicles
{
    public enum DistanceUnitTypes
    {
        Miles = 0,
        Kilometers = 1,
    }
}
