/*
 * Plain data carriers with no behaviour of their own. They hold four command strings, the five
 * values a user enters to activate a device, and a navigation result that pairs a destination page
 * with a success flag, an error message and two mismatch groups.
 */
using ICSharpCode.SharpZipLib.Zip;

using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Application.Services.Domain;
using Eclipse.Logbook.Scout;
using Eclipse.Logbook;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Data;
using Eclipse.Plugin;
using Eclipse.Plugin.Logging;
using Eclipse.Logbook.Scout.SSID;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Types;
using OpenNETCF.IoC;

namespace Eclipse.Logbook.Application.Controller
{
    public class CertifiedEldCommands
    {
        public string Verify { get; set; }
        public string Config { get; set; }
        public string Flash { get; set; }
        public string Detach { get; set; }
    }

    public class ActivateUserInput
    {
        public string TruckNumber { get; set; }
        public string TruckVin { get; set; }
        public string DeviceSerialNumber { get; set; }
        public string DevicePin { get; set; }
        public string BusType { get; set; }
    }

    public class NavigateDestination
    {
        public ActivatePages Destination { get; set; }
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Each mismatch group holds both the stored value and the value entered, but the flag is
        /// set separately, so nothing here keeps flag and values consistent.
        /// </summary>
        public bool IsTruckNumberMismatch { get; set; }
        public string ExistingTruckNumber { get; set; }
        public string YouSaidTruckNumber { get; set; }

        public bool IsVinMismatch { get; set; }
        public string ExistingVin { get; set; }
        public string YouSaidVin { get; set; }
    }
}
