/*
 * Describes a vehicle: its id, number and VIN, a start date with an optional end date, a distance
 * unit and a device id.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Vehicles
{
    public class VehicleModel
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string VIN { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DistanceUnitTypes DistanceUnitType { get; set; }
        public string DeviceId { get; set; }
    }
}
