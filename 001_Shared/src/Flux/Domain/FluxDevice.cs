/*
 * Describes the logging device from a device line. The constructor reads the serial number,
 * Ethernet MAC, SSID and version from columns 4 to 7. It records problems in HasError and
 * ErrorDescription instead of throwing, so FluxParser.Read can still pass the object on.
 * TractorNumber is not set here.
 */
using System;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux.Domain
{
    public class FluxDevice
    {
        public int SerialNumber { get; set; }
        public string EthernetMac { get; set; }
        public string TractorNumber { get; set; }
        public string Ssid { get; set; }
        public int FluxVersion { get; set; }
        public bool HasError { get; set; }
        public string ErrorDescription { get; set; }

        public FluxDevice()
        {
        }

        public FluxDevice(FluxLine line)
        {
            if (line.Columns.Length < 8)
            {
                HasError = true;
                ErrorDescription = "Invalid Device Record. Wrong number of columns.";
            }

            // Any exception from indexing or converting these columns is caught below, so a short
            // or malformed line still yields an object.
            try
            {
                this.SerialNumber = line.Columns[4].ToInt();
                this.EthernetMac = line.Columns[5];
                this.Ssid = line.Columns[6];
                this.FluxVersion = line.Columns[7].ToInt();
            }
            catch (Exception ex)
            {
                HasError = true;
                ErrorDescription = "Invalid Device Record. Details: " + ex.Message;
            }
        }
    }
}
