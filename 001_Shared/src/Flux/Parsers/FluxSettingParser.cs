using System;
using System.Linq;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux.Parsers
{
    /// <summary>
    /// Settings are simple name/value pairs that update change the device's state.
    /// Many of these settings should be replaced with file tags in Eclipse 2,
    /// The lack of this causes us a bit of grief as we have to synchronize Eclipse 1
    /// weirdness with Eclipse 2 expectation.
    /// </summary>
    public static class FluxSettingParser
    {
        /// <summary>
        /// Converts a FLUX setting line to an object.
        /// </summary>
        /// <param name="line">The line to convert.</param>
        /// <returns></returns>
        public static FluxSetting Create(FluxLine line)
        {
            var setting = FluxRecordParser<FluxSetting>.Create(line);

            if (line.Columns.Count() < 9)
            {
                throw new ArgumentException("Less than nine columns in setting line.");
            }

            //committed
            if (setting.CommittedUtc.HasValue)
            {
                // The kind column becomes SettingType, e.g. TRACTOR or LOGIN.
                setting.SettingType = setting.RecordType;

                var driverId = line.Columns[4].ToInt();
                setting.DriverId = driverId;
                // Tractor is read from column 5 only when column 4 holds driver id 0; otherwise it
                // is empty.
                setting.Tractor = (driverId == 0) ? line.Columns[5] : "";
                // .Value throws on an unparsable timestamp, which the reader turns into an error
                // record.
                setting.TimestampUtc = line.Columns[7].FromFluxDate().Value;
                setting.Value = line.Columns[8];

                return setting;
            }

            return null;
        }
    }
}
