/*
 * Defect repair states 0 to 3, the same values as FluxVehicleDefectStatus.
 */
namespace Eclipse.Logbook.Types
{
    public enum VehicleDefectStatus
    {
        RepairNeeded = 0,
        RepairNotNeeded = 1,
        RepairedByDriver = 2,
        RepairedByMechanic =3
    }
}
