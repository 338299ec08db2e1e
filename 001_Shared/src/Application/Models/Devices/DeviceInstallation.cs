/*
 * Pairs a device model with an installation date. The device constructor stamps the current UTC
 * time; the empty one leaves both unset.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public class DeviceInstallation
    {
        public DeviceInstallation() { }

        public DeviceInstallation(DeviceModel device)
        {
            this.InstallationDate = System.DateTime.UtcNow;
            this.Device = device;
        }

        public DateTime InstallationDate { get; set; }

        public DeviceModel Device { get; set; }
    }
}
