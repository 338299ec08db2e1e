/*
 * Holds one submission record: version, serial number, server signature and payload, with submit
 * and next-required times that may be absent.
 */
using System;

namespace Eclipse.Logbook.Shared.Flux.Domain
{
    public class FluxSubmit : FluxRecord
    {
        public string RecordVersion { get; set; }
        public DateTime? SubmittedUtc { get; set; }
        public DateTime? NextRequiredSubmitUtc { get; set; }
        public int SerialNumber { get; set; }
        public string ServerSignature { get; set; }
        public string Payload { get; set; }
    }
}
