/*
 * Reads raw flux text line by line and returns the value of the TRACTOR setting with the latest
 * timestamp, or an empty string when none is found. Lines that fail to parse as settings are
 * skipped.
 */
using System;
using System.IO;

using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Flux.Parsers;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux
{
    public class FluxCurrentTruckFinder
    {
        public string Find(string rawFlux)
        {
            // The string is encoded as UTF-8 without a byte-order mark and then read back as
            // lines.
            using (var stream = new MemoryStream(rawFlux.ToBytes()))
            using (var readerStream = new StreamReader(stream))
            {
                return this.Find(readerStream);
            }
        }

        public string Find(StreamReader streamReader)
        {
            var line = string.Empty;
            var currentTruck = string.Empty;
            var timeFound = DateTime.MinValue;
            while ((line = streamReader.ReadLine()) != null)
            {
                var fluxLine = new FluxLine(line);
                // Exceptions from setting parsing are swallowed. A FluxLine constructor failure,
                // however, is outside the try and propagates to the caller.
                try
                {
                    FluxSetting setting = null;
                    if (fluxLine.Type == FluxRecordTypes.Setting)
                    {
                        setting = FluxSettingParser.Create(fluxLine);
                        // timeFound starts at MinValue, so the first TRACTOR setting always
                        // qualifies. Because the test is >=, a later line with the same timestamp
                        // replaces an earlier one.
                        if (setting.RecordType == "TRACTOR" && setting.TimestampUtc>= timeFound)
                        {
                            currentTruck = setting.Value;
                            timeFound = setting.TimestampUtc;
                        }
                    }
                }
                catch (Exception) { }
            }
            return currentTruck;
        }
    }
}
