/*
 * Holds one vehicle defect report: the reporting driver, tractor, UTC time, status and
 * description, plus the record's hash.
 */
using System;

namespace Eclipse.Logbook.Shared.Flux.Domain
{
    public class FluxVehicleDefect : FluxRecord
    {
        public string RecordHash { get; set; }
        public DateTime TimestampUtc { get; set; }
        public int ReportingDriverId { get; set; }
        public string Tractor { get; set; }
        public FluxVehicleDefectStatus Status { get; set; }
        public string Description { get; set; }
    }
}
