/*
 * Turns stored device trail points into DeviceTrailModel rows as a query projection, and saves a
 * model by passing it to DeviceTrail.Create. The serial number and device id are read through the
 * point's TrackedVehicle, so each point reports the device of the installation it belongs to.
 */
using System.Linq;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public partial class DeviceTrailModel
    {
        public IQueryable<DeviceTrailModel> Get(IQueryable<DeviceTrail> query)
        {
            // The point's event time becomes Start; no end time is set here.
            return query.Select(each => new DeviceTrailModel
            {
                SerialNumber = each.TrackedVehicle.Device.SerialNumber,
                DeviceId = each.TrackedVehicle.DeviceId.ToString(),
                Latitude = each.Latitude,
                Longitude = each.Longitude,
                Odometer = each.Odometer,
                Start = each.EventUtc,
                IsMoving = each.IsMoving,
                IsTransient = each.IsTransient
            });
        }

        public void Save()
        {
            DeviceTrail.Create(this);
        }
    }
}
