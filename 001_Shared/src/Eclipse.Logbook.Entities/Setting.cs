using System;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Shared.Flux.Domain;

namespace Eclipse.Logbook.Entities
{
    /// <summary>
    /// A setting from a flux file (PILOT, TRAILER, ...), kept for the driver or for the vehicle it was set on.
    /// </summary>
    public class Setting : BaseEntity<Setting>
    {
        public int SettingId { get; set; }

        public string Key { get; set; }
        public string Value { get; set; }
        public DateTime TimestampUtc { get; set; }
        public string Reference { get; set; }

        public int? PersonId { get; set; }

        public int? VehicleId { get; set; }

        /// <summary>The setting as a committed flux setting line (its time as the commit time).</summary>
        public string ToScoutRecord()
        {
            // The timestamp fills both the first and the eighth field. A null PersonId leaves its
            // field empty, as it is for vehicle settings.
            return string.Format("{0}| |MASTER|{1}|{2}|{3}|A|{0}|{4}", TimestampUtc.ToString("yyyyMMddHHmmss"), Key, PersonId, Reference, Value);
        }

        /// <summary>
        /// Added to DataStore and returned. Only PersonId is set, and VehicleId stays null.
        /// </summary>
        public static Setting CreatePersonSetting(FluxSetting setting)
        {
            return DataStore.Add(new Setting
            {
                Key = setting.SettingType,
                Value = setting.Value,
                TimestampUtc = setting.TimestampUtc,
                Reference = setting.Tractor,
                PersonId = setting.DriverId
            });
        }

        /// <summary>
        /// Only VehicleId is set, taken from the tracked vehicle's vehicle, and PersonId stays
        /// null.
        /// </summary>
        public static Setting CreateVehicleSetting(FluxSetting setting, TrackedVehicle vehicle)
        {
            return DataStore.Add(new Setting
            {
                Key = setting.SettingType,
                Value = setting.Value,
                TimestampUtc = setting.TimestampUtc,
                Reference = setting.Tractor,
                VehicleId = vehicle.VehicleId
            });
        }
    }
}
