/*
 * An entity with an optional vehicle owner link and that link's nullable id.
 */
namespace Eclipse.Logbook.Entities.Interfaces
{
    public interface HasVehicles
    {
        VehicleOwner       VehicleOwner { get; set; }
        int?               VehicleOwnerId { get; set; }
    }
}
