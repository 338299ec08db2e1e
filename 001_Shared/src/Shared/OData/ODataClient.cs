using Eclipse.Logbook.Web;

namespace Eclipse.Logbook.OData
{
    /// <summary>
    /// The web client an OData query is sent through.
    /// </summary>
    public class ODataClient
    {
        public ODataClient(LogbookWebClient client)
        {
            Client = client;
        }

        public LogbookWebClient Client { get; private set; }
    }
}
