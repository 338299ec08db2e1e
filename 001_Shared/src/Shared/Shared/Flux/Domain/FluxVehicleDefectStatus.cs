/*
 * Defect repair states 0 to 3, the same values as VehicleDefectStatus.
 */
namespace Eclipse.Logbook.Shared.Flux.Domain
{
    public enum FluxVehicleDefectStatus
    {
        RepairNeeded = 0,
        RepairNotNeeded = 1,
        RepairedByDriver = 2,
        RepairedByMechanic = 3
    }
}
