/*
 * POST request to "flux/parse" whose form body is the given text; the reply is deserialized as a
 * FluxSubmitReceipt.
 */
using Eclipse.Logbook.Shared.Flux;

namespace Eclipse.Logbook.Shared.WebRequests
{
    public class LogbookLiteFluxRequest : LogbookWebRequest<FluxSubmitReceipt>
    {
        public LogbookLiteFluxRequest(string fluxContents) :
            base("flux/parse", true)
        {
            Data = fluxContents;
        }
    }
}
