/*
 * Carries the results of provisioning a modem as plain text fields: identifiers, a static IP,
 * three profile values, MSL, a result message and a completion time.
 */
namespace Eclipse.Logbook.Application.Models.Devices
{
    public class ProvisionedModemDetails
    {
        public string DeviceId { get; set; }
        public string IMSI { get; set; }
        public string MIN { get; set; }
        public string MDN { get; set; }
        public string StaticIP { get; set; }
        public string ProfileNAI { get; set; }
        public string ProfileAAA { get; set; }
        public string ProfileHA { get; set; }
        public string MSL { get; set; }
        public string ResultMessage { get; set; }
        public string CompletionTime { get; set; }
    }
}
