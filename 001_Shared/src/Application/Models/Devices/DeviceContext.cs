/*
 * Pairs a Device entity with the vehicle it is tracked in and maps between that pair and the flat
 * DeviceModel. Device queries become contexts through ToDeviceContext, and contexts become models
 * through AsModels. ToModel sends a single context through the same AsModels projection, so one
 * device and a query of devices map identically. ApplyChanges goes the other way: it checks serial
 * number and PIN, then writes the editable fields onto the wrapped Device.
 */
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Configuration;
using System;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public class DeviceContext
    {
        public DeviceContext()
        {
            // A fresh Device is created so ApplyChanges can write to a new context without a null
            // check.
            this.Device = new Device();
        }

        public DeviceModel ToModel()
        {
            // Wraps this context in a one-element queryable, so FirstOrDefault returns that
            // element's model.
            return this.ToQueryable().AsModels().FirstOrDefault();
        }

        /// <summary>
        /// Both checks run before any field is written, so a rejected model leaves Device
        /// unchanged.
        /// </summary>
        public void ApplyChanges(DeviceModel model)
        {
            if (model.SerialNumber.IsNull())
            {
                throw new Exception(LogbookLocalization.InvalidSerialNumber);
            }

            if (model.PIN.IsNull())
            {
                throw new Exception(LogbookLocalization.InvalidPIN);
            }

            // Only these six fields are copied. The model's Id, ModemMIN, ModemMDN and HasModem
            // are not written back.
            this.Device.FirmwareVersion = model.FirmwareVersion;
            this.Device.HardwareVersion = model.HardwareVersion;
            this.Device.PendingFirmware = model.PendingFirmware;
            this.Device.PIN = model.PIN;
            this.Device.SerialNumber = model.SerialNumber;
            this.Device.ModemEIN = model.ModemEIN;
        }

        public Device Device { get; set; }
        public TrackedVehicle TrackedVehicle { get; set; }
    }

    public static class DeviceContextExtensions
    {
        public static IQueryable<DeviceContext> ToQueryable(this DeviceContext context)
        {
            return new[] { context }.AsQueryable();
        }

        /// <summary>
        /// Each device with the vehicle it is installed in now (null if none).
        /// </summary>
        public static IQueryable<DeviceContext> ToDeviceContext(this IQueryable<Device> query)
        {
            return query.Select(each => new DeviceContext
            {
                Device = each,
                TrackedVehicle = each.GetInstalledVehicle(DateTime.UtcNow)
            });
        }

        public static IQueryable<DeviceModel> AsModels(this IQueryable<DeviceContext> query)
        {
            return 
                from each in query
                select new DeviceModel()
                {
                    // DeviceId becomes a string Id. HasModem is derived as true only when ModemEIN
                    // is non-empty, for example "" gives false. ModemActivated is not set here, so
                    // it stays false.
                    Id = each.Device.DeviceId.ToString(),
                    SerialNumber = each.Device.SerialNumber,
                    HardwareVersion = each.Device.HardwareVersion,
                    FirmwareVersion = each.Device.FirmwareVersion,
                    PendingFirmware = each.Device.PendingFirmware,
                    PIN = each.Device.PIN,
                    ModemEIN = each.Device.ModemEIN,
                    ModemMIN = each.Device.ModemMIN,
                    ModemMDN = each.Device.ModemMDN,
                    HasModem = !string.IsNullOrEmpty(each.Device.ModemEIN),
                };
        }
    }
}
