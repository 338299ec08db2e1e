/*
 * Carries a duty change's driver id, UTC time and status, filled by FluxDutyChangeParser.
 */
using System;
using Eclipse.Logbook.Application.Models.DutyChanges;

namespace Eclipse.Logbook.Shared.Flux.Domain
{
    public class FluxDutyChange : FluxRecord
    {
        public int DriverId { get; set; }
        public DateTime TimestampUtc { get; set; }
        public DutyStatusTypes DutyStatus { get; set; }
    }
}
