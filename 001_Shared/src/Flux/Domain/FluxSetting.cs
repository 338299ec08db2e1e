/*
 * Holds one setting record from flux data: its type, driver, tractor, UTC time and value, on top
 * of FluxRecord.
 */
using System;

namespace Eclipse.Logbook.Shared.Flux.Domain
{
    public class FluxSetting : FluxRecord
    {
        public string SettingType { get; set; }
        public int DriverId { get; set; }
        public string Tractor { get; set; }
        public DateTime TimestampUtc { get; set; }
        public string Value { get; set; }
    }
}
