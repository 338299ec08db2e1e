/*
 * Links a device to a vehicle with hardware and firmware versions, serial number and PIN, over a
 * UTC start and an optional UTC finish.
 */
using System;

namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IInstalledDevice
    {
        int VehicleId { get; set; }
        int DeviceId { get; set; }
        string HardwareVersion { get; set; }
        string FirmwareVersion { get; set; }
        string SerialNumber { get; set; }
        string PIN { get; set; }
        DateTime StartUtc { get; set; }
        DateTime? FinishUtc { get; set; }
    }
}
