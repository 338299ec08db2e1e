/*
 * Carries a modem's three identifiers as text and whether it is provisioned.
 */
namespace Eclipse.Logbook.Application.Models.Devices
{
    public class ModemModel
    {
        public string ModemEIN { get; set; }
        public string ModemMIN { get; set; }
        public string ModemMDN { get; set; }
        public bool IsProvisioned { get; set; }
    }
}
