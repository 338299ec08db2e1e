/*
 * Holds an edit request and its optional approval; the approver id and approval time stay null
 * when those columns don't parse.
 */
using System;

namespace Eclipse.Logbook.Shared.Flux.Domain
{
    public class FluxEditAuthorization : FluxRecord
    {
        public DateTime TimeOfEditUtc { get; set; }
        public string Reason { get; set; }
        public int CreatorDriverId { get; set; }
        public int? ApproverPersonId { get; set; }
        public DateTime? ApprovalTimestamp { get; set; }
        public string ApprovalNotes { get; set; }
    }
}
