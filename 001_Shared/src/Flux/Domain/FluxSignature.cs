namespace Eclipse.Logbook.Shared.Flux.Domain
{
    /// <summary>
    /// The SIG line closing a flux file: | |EOBR  |SIG  |sha256|
    /// </summary>
    public class FluxSignature
    {
        public string Hash { get; set; }

        public FluxSignature(FluxLine line)
        {
            this.Hash = line.Columns.Length > 4 ? line.Columns[4] : "";
        }
    }
}
