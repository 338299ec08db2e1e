/*
 * Flat device record filled by DeviceContextExtensions.AsModels, which derives HasModem from a
 * non-empty ModemEIN and never sets ModemActivated. ApplyChanges reads PIN and serial number back
 * from it.
 */
using Eclipse.Logbook.Attributes;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public class DeviceModel
    {
        public string Id { get; set; }

        [Secure(true)]
        public string PIN { get; set; }

        public string SerialNumber { get; set; }

        public string HardwareVersion { get; set; }

        public string FirmwareVersion { get; set; }

        public string PendingFirmware { get; set; }

        public string ModemEIN { get; set; }

        public string ModemMIN { get; set; }

        public string ModemMDN { get; set; }

        public bool HasModem { get; set; }

        public bool ModemActivated { get; set; }
    }
}
