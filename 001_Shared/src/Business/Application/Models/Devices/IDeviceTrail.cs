/*
 * One device trail point: time, soft sequence, moving flag, coordinates and odometer. The device
 * id comes from a method.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public interface IDeviceTrail
    {
        int DeviceTrailId { get; set; }
        int GetDeviceId();
        DateTime EventUtc { get; set; }
        int SoftSequence { get; set; }
        bool IsMoving { get; set; }
        double Latitude { get; set; }
        double Longitude { get; set; }
        decimal Odometer { get; set; }
    }
}
