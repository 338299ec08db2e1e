/*
 * Vehicle entity with its owner link and child collections, plus static operations that work
 * against the current LogbookSession. ApplySecurity limits queries to vehicles owned by the
 * session's person owner or company owner. Save creates or updates a vehicle from a VehicleModel
 * and chooses the owner for new rows, and InstallDevice resolves a device and a vehicle before
 * handing both to UpdateInstallation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Eclipse.Logbook.Application.Models.Vehicles;
using Eclipse.Logbook.Application.Models.Devices;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Shared.Interfaces;

namespace Eclipse.Logbook.Entities
{
    public class Vehicle : BaseEntity<Vehicle>, IVehicle
    {
        /// <summary>
        /// Collections start empty rather than null so callers can add or enumerate without checks;
        /// Number starts as "0".
        /// </summary>
        public Vehicle()
            : base()
        {
            Number = "0";
            Devices = new List<TrackedVehicle>();
            Persons = new List<VehiclePerson>();
            Settings = new List<Setting>();
            Defects = new List<VehicleDefect>();
            Diagnostics = new List<DataDiagnostic>();
        }

        public override IQueryable<Vehicle> ApplySecurity(IQueryable<Vehicle> source, AccessTypes permissionType)
        {
            var session = LogbookSession.Current;
            var personVehicleOwnerId = session.VehicleOwnerId;
            var companyVehicleOwnerId = session.CompanyVehicleOwnerId;

            // Both owner ids are read into locals before the filter is built, and the same filter
            // is used for every access type.
            return source.Where(each => each.VehicleOwnerId == personVehicleOwnerId || each.VehicleOwnerId == companyVehicleOwnerId);
        }

        public static InstallationModel InstallDevice(InstallationModel model)
        {
            // The device must match both the serial number and the PIN.
            var device = Device.Get().BySerialNumber(model.SerialNumber).ByPIN(model.PIN).ToDeviceContext().FirstOrDefault();
            var vehicle = Vehicle.Get(model.VehicleId).ToVehicleContext().FirstOrDefault();

            // The vehicle is checked first, so when both lookups fail the invalid-vehicle message
            // is the one thrown.
            if (vehicle == null)
                throw new Exception(LogbookLocalization.InvalidVehicle);
            if (device == null)
                throw new Exception(LogbookLocalization.InvalidDevice);

            vehicle.UpdateInstallation(device, model.StartDate, model.EndDate);

            // The model is returned as passed in; this method sets none of its values.
            return model;
        }

        public static Vehicle Save(VehicleModel model)
        {
            if (model.Number.Length > LogbookSettings.MaxVehicleNumberLength)
                throw new Exception("Vehicle number cannot exceed " + LogbookSettings.MaxVehicleNumberLength + " characters.");

            var vehicle = BaseEntity<Vehicle>.Get(model.Id).FirstOrDefault();
            var companyId = LogbookSession.Current.CompanyId;

            if (vehicle == null)
            {
                // A nonzero Id that finds no row means the vehicle is absent or filtered out, so
                // it is rejected rather than created; only Id 0 leads to a new vehicle.
                if (model.Id != 0)
                    throw new Exception(LogbookLocalization.InsufficientPermission);

                vehicle = DataStore.Add(new Vehicle());

                // A new vehicle takes the company's owner id when positive; otherwise one new
                // VehicleOwner is created and assigned to both the company and the vehicle. With
                // neither id positive the vehicle gets no owner.
                if (LogbookSession.Current.CompanyVehicleOwnerId > 0)
                    vehicle.VehicleOwnerId = LogbookSession.Current.CompanyVehicleOwnerId;
                else if (companyId > 0)
                {
                    DataStore.Get<Company>()
                        .FirstOrDefault(each => each.CompanyId == companyId)
                        .VehicleOwner = vehicle.VehicleOwner = DataStore.Add(new VehicleOwner());
                }
            }
            
            // These fields are copied for new and existing vehicles alike.
            vehicle.VIN = model.VIN;
            vehicle.Number = model.Number;
            vehicle.StartDate = model.StartDate;
            vehicle.EndDate = model.EndDate;
            vehicle.DistanceUnitType = model.DistanceUnitType;

            return vehicle;
        }

        /// <summary>
        /// Key
        /// </summary>
        public Int32 VehicleId { get; set; }

        public string VIN { get; set; }

        public string Number { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime? EndDate { get; set; }

        /// <summary>
        /// Parent
        /// </summary>
        public VehicleOwner VehicleOwner { get; set; }
        public int? VehicleOwnerId { get; set; }

        public DistanceUnitTypes DistanceUnitType { get; set; }

        public List<TrackedVehicle> Devices { get; set; }
        public List<VehiclePerson> Persons { get; set; }
        public List<Setting> Settings { get; set; }
        public List<VehicleDefect> Defects { get; set; }
        public List<DataDiagnostic> Diagnostics { get; set; }
    }
}
