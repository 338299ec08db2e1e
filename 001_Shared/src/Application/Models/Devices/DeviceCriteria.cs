/*
 * Device search fields that DevicesModel offers as the schema of its search link.
 */
namespace Eclipse.Logbook.Application.Models.Devices
{
    public class DeviceCriteria
    {
        public int DeviceId { get; set; }

        public string SerialNumber { get; set; }

        public string PIN { get; set; }
    }
}
