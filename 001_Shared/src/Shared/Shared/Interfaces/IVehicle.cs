/*
 * A vehicle with VIN, number, a start date and optional end date, an optional owner id, and its
 * distance unit.
 */
using System;
using Eclipse.Logbook.Application.Models.Vehicles;

namespace Eclipse.Logbook.Shared.Interfaces
{
    public interface IVehicle
    {
        int VehicleId { get; set; }
        string VIN { get; set; }
        string Number { get; set; }
        DateTime StartDate { get; set; }
        DateTime? EndDate { get; set; }
        int? VehicleOwnerId { get; set; }
        DistanceUnitTypes DistanceUnitType { get; set; }
    }
}
