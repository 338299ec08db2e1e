/*
 * Pairs a local day with the time it was certified, if any.
 */
using System;

namespace Eclipse.Logbook.Core
{
    public class LogSignature
    {
        public DateTime LocalDay { get; set; }
        public DateTime? CertifiedAt { get; set; }
    }
}
