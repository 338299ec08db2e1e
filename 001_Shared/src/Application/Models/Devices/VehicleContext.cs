/*
 * Wraps a vehicle so that a device can be installed in it. UpdateInstallation finishes every
 * installation open at the start that involves either this vehicle or this device, adds the new
 * TrackedVehicle, links it on both sides and saves once. ToVehicleContext turns a vehicle query
 * into these wrappers.
 */
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using System;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.Devices
{
    /// <summary>
    /// A vehicle with the device installations it has had.
    /// </summary>
    public class VehicleContext
    {
        public Vehicle Vehicle { get; set; }

        /// <summary>
        /// Installs the device in the vehicle from start to end: the installation either had then is finished at start.
        /// </summary>
        public TrackedVehicle UpdateInstallation(DeviceContext device, DateTime start, DateTime? end)
        {
            // Matches installations of this vehicle or this device that are open at start: they
            // began on or before start and have no finish or finish after it. Example: one from
            // day 1 with no finish, with start on day 10, is cut to end on day 10.
            var current = DataStore.Get<TrackedVehicle>()
                .Where(each => (each.VehicleId == Vehicle.VehicleId || each.DeviceId == device.Device.DeviceId) && each.StartUtc <= start && (each.FinishUtc == null || each.FinishUtc > start))
                .ToList();

            foreach (var installation in current)
            {
                // The old pairing ends where the new one begins; installations that begin after
                // start are not touched.
                installation.FinishUtc = start;
            }

            var tracked = DataStore.Add(new TrackedVehicle
            {
                Device = device.Device,
                DeviceId = device.Device.DeviceId,
                Vehicle = Vehicle,
                VehicleId = Vehicle.VehicleId,
                StartUtc = start,
                FinishUtc = end
            });

            // Both sides' collections are updated in memory, so the vehicle and the device show
            // the new installation without a reload.
            Vehicle.Devices.Add(tracked);
            device.Device.Vehicles.Add(tracked);
            device.Device.InstallDate = start;
            device.TrackedVehicle = tracked;
            // The finished installations and the new one are saved by this one call.
            DataStore.Save();

            return tracked;
        }
    }

    public static class VehicleContextExtensions
    {
        public static IQueryable<VehicleContext> ToVehicleContext(this IQueryable<Vehicle> query)
        {
            return query.Select(each => new VehicleContext { Vehicle = each });
        }
    }
}
