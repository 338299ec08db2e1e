/*
 * Holds a raw Flux file as FluxParser.SplitPayload splits it: data lines, last line and its hash.
 */
namespace Eclipse.Logbook.Shared.Flux.Domain
{
    public class FluxPayload
    {
        #region Properties

        public string Data { get; set; }
        public string Sha256Signature { get; set; }
        public string SignatureLine { get; set; }

        #endregion Properties
    }
}
