/*
 * Lists device installations on vehicles owned by the session's vehicle owner or its company
 * owner. A new installation is recorded by passing the model to Vehicle.InstallDevice.
 */
using Eclipse.Logbook.Attributes;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Exceptions;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Security;
using System;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public class InstallationModel : IDataModel<TrackedVehicle, InstallationModel>
    {
        public IQueryable<InstallationModel> Get(IQueryable<TrackedVehicle> query)
        {
            // Reading the owner ids into locals puts plain values into the query expression, so
            // the filter uses the ids current when Get was called.
            var vehicleOwnerId = LogbookSession.Current.VehicleOwnerId;
            var companyVehicleOwnerId = LogbookSession.Current.CompanyVehicleOwnerId;

            // Device fields come from the tracked vehicle's Device. StartUtc becomes StartDate and
            // FinishUtc becomes EndDate, which stays null when FinishUtc is null.
            return query.Where(each => each.Vehicle.VehicleOwnerId == vehicleOwnerId || each.Vehicle.VehicleOwnerId == companyVehicleOwnerId).Select(each => new InstallationModel()
            {
                SerialNumber = each.Device.SerialNumber,
                PIN = each.Device.PIN,
                HardwareVersion = each.Device.HardwareVersion,
                FirmwareVersion = each.Device.FirmwareVersion,
                VehicleId = each.VehicleId,
                StartDate = each.StartUtc,
                EndDate = each.FinishUtc
            });
        }

        public int VehicleId { get; set; }
        public string SerialNumber { get; set; }
        [Secure(true)]
        public string PIN { get; set; }
        public string FirmwareVersion { get; set; }
        public string HardwareVersion { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? EndDate { get; set; }

        public void Save()
        {
            Vehicle.InstallDevice(this);
        }
    }
}
