using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Entities
{
    /// <summary>
    /// A device installed in a vehicle from StartUtc until FinishUtc (null while installed).
    /// </summary>
    public class TrackedVehicle : BaseEntity<TrackedVehicle>
    {
        public TrackedVehicle()
        {
            // Trails starts empty, so callers can add to it without a null check.
            Trails = new List<DeviceTrail>();
        }

        public int TrackedVehicleId { get; set; }

        public int DeviceId { get; set; }
        public Device Device { get; set; }

        public int VehicleId { get; set; }
        public Vehicle Vehicle { get; set; }

        public DateTime StartUtc { get; set; }
        public DateTime? FinishUtc { get; set; }

        public List<DeviceTrail> Trails { get; set; }
    }
}
