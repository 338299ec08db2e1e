/*
 * GET request to the "fleet/releasevehicle" route; Get deserializes a successful JSON reply as a
 * bool.
 */
namespace Eclipse.Logbook.Shared.WebRequests
{
    public class LogbookReleaseVehicleRequest : LogbookWebRequest<bool>
    {
        public LogbookReleaseVehicleRequest() :
            base("fleet/releasevehicle")
        {
        }

        public string Password { get; set; }

        public int EmploymentId { get; set; }

        public string TractorNumber { get; set; }
    }
}
