/*
 * GET request to the "fleet/joinvehicle" route; Get deserializes a successful JSON reply as a
 * bool.
 */
namespace Eclipse.Logbook.Shared.WebRequests
{
    public class LogbookJoinVehicleRequest : LogbookWebRequest<bool>
    {
        public LogbookJoinVehicleRequest() :
            base("fleet/joinvehicle")
        {
        }

        public string Password { get; set; }

        public int EmploymentId { get; set; }

        public string TractorNumber { get; set; }
    }
}
