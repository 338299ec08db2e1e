/*
 * Links a person to a vehicle from a start date to an optional end date, with the vehicle's
 * number, VIN and an owner id.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Vehicles
{
    public class VehiclePersonModel
    {
        public int VehiclePersonId { get; set; }
        public int VehicleId { get; set; }
        public int PersonId { get; set; }
        public int OwnerId { get; set; }
        public string Number { get; set; }
        public string VIN { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
