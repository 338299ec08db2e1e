/*
 * Writes a parsed FluxDocument into the data store in three stages: duty changes, then vehicle
 * data, then settings. Duty changes without a commit time are skipped, and ones already stored for
 * the same person and time are not duplicated. Waypoints and the SUBMIT marker are written only
 * when a tracked vehicle is found for the device serial, and vehicle settings also need that
 * vehicle. The same document is returned, with its device tractor number overwritten by the
 * matched vehicle's number.
 */
using System;
using System.Linq;

using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;

namespace Eclipse.Logbook.Shared.Flux
{
    public static class FluxImporter
    {
        public static FluxDocument Import(FluxDocument document)
        {
            // Duty-Changes
            foreach (var @dutyChange in document.DutyChanges)
            {
                if (dutyChange.CommittedUtc != null)
                {
                    // Checks for an existing duty change for the same driver and times; if one is
                    // found, nothing is added.
                    var existingRecord = BaseEntity<DutyChange>.Get()
                                                           .ByPerson(dutyChange.DriverId)
                                                           .ByTime(dutyChange.CommittedUtc, dutyChange.TimestampUtc)
                                                           .FirstOrDefault();
                    if (existingRecord == null)
                    {
                        var person = BaseEntity<Person>.Get(dutyChange.DriverId).FirstOrDefault();
                        // An unknown driver throws. This stops the rest of the import, including
                        // the vehicle and settings stages.
                        if (person == null) throw new Exception("Invalid person: " + dutyChange.DriverId);
                        DataStore.Add(new DutyChange
                        {
                            CommittedUtc = dutyChange.CommittedUtc.Value,
                            TimestampUtc = dutyChange.TimestampUtc,
                            ReceivedUtc = document.ReceivedUtc,
                            Person = person,
                            DutyStatus = dutyChange.DutyStatus,
                            Author = dutyChange.Author
                        });
                    }
                }
            }

            // Vehicle Tracking
            var deviceId = document.GetDeviceSerialNumber();
            // deviceId is -1 when the document has no device. The projection takes the tracked
            // vehicle and its Vehicle together, and the date filter uses the current UTC time, not
            // the record times.
            var vehicle = DataStore.Get<TrackedVehicle>()
                .ByDeviceSerialNumber(deviceId.ToString())
                .ByDate(DateTime.UtcNow).Select(each => new {TrackedVehicle = each, each.Vehicle}).FirstOrDefault();
            if (vehicle != null)
            {
                // Replaces the tractor number reported by the device with the number stored for
                // the matched vehicle.
                document.Device.TractorNumber = vehicle.Vehicle.Number;

                // Waypoints
                foreach (var waypoint in document.Waypoints)
                {
                    // Already in DB?
                    if (DataStore.Get<DeviceTrail>()
                        .FirstOrDefault(
                            each => each.EventUtc == waypoint.CommittedUtc && each.TrackedVehicle.DeviceId == vehicle.TrackedVehicle.DeviceId) == null)
                    {
                        // Waypoints without a commit time are dropped. The existence check above
                        // compares commit time and device id, so resending the same waypoint adds
                        // nothing. A null odometer is stored as 0.
                        if (waypoint.CommittedUtc != null)
                        {
                            DataStore.Add(new DeviceTrail
                            {
                                Latitude = waypoint.Latitude,
                                Longitude = waypoint.Longitude,
                                Odometer = Convert.ToDecimal(waypoint.Odometer ?? 0),
                                TrackedVehicle = vehicle.TrackedVehicle,
                                IsMoving = waypoint.IsMoving,
                                EventUtc = waypoint.CommittedUtc.Value
                            });
                        }
                    }
                }

                // Submit the Flux collection
                if (document.LatestSubmit != null)
                {
                    // Value holds the document's receipt time in flux format. TimestampUtc is the
                    // latest submit time, or MinValue if that submit has no SubmittedUtc.
                    DataStore.Add(new Setting
                    {
                        Key = "SUBMIT",
                        Value = document.ReceivedUtc.ToFluxDate(),
                        VehicleId = vehicle.Vehicle.VehicleId,
                        Reference = vehicle.Vehicle.Number,
                        TimestampUtc = document.GetLatestSubmit()
                    });
                }
            }
                
            // Settings
            foreach (var setting in document.Settings)
            {
                // A driver id takes precedence, so a setting with both a driver and a tractor
                // creates only a person setting. Settings with neither, or with a tractor when no
                // vehicle was matched, are ignored.
                if (setting.DriverId > 0)
                {
                    Entities.Setting.CreatePersonSetting(setting);                    
                    continue;
                }
                if (!setting.Tractor.IsNull() && vehicle != null)
                {
                    Entities.Setting.CreateVehicleSetting(setting, vehicle.TrackedVehicle);
                    continue;
                }
            }

            return document;
        }
    }
}
