/*
 * GET request to "flux/history"; because R is string, Get returns the reply body as raw text.
 */
namespace Eclipse.Logbook.Shared.WebRequests
{
    public class LogbookPersonHistoryRequest : LogbookWebRequest<string>
    {
        public LogbookPersonHistoryRequest() :
            base("flux/history")
        {
        }

        public string Password { get; set; }

        public int EmploymentId { get; set; }
    }
}
