/*
 * Holds the tractor, status and disk capacity that FluxDataDiagnosticParser reads from a
 * diagnostics line.
 */
namespace Eclipse.Logbook.Shared.Flux.Domain
{
    public class FluxDataDiagnostic : FluxRecord
    {
        public string Tractor { get; set; }
        public bool Status { get; set; }
        public string DiskCapacity { get; set; }
        public FluxDataDiagnostic()
        {
        }
    }
}
