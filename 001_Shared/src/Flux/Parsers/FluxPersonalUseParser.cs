/*
 * Turns a committed personal use line into a FluxSetting. It rewrites the line in the setting
 * layout and runs it through FluxSettingParser, and returns null when column 0 holds no commit
 * time.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Utility;
using Eclipse.Logbook.Types.Utility;

namespace Eclipse.Logbook.Shared.Flux.Parsers
{
    public static class FluxPersonalUseParser
    {
        public static FluxSetting Create(FluxLine line)
        {
            var setting = FluxRecordParser<FluxSetting>.Create(line);

            if (line.Columns.Count() < 9)
            {
                throw new ArgumentException("Less than eight columns in personal use line.");
            }

            if (setting.CommittedUtc.HasValue)
            {
                var personalValue = line.Columns[7];

                string result;
                // The rebuilt line puts the commit time in columns 0 and 7, A in column 6 and the
                // original column 7 value in column 8. It re-emits the hex sequence id with its #
                // so FluxRecordParser reads back the same SequenceId.
                if (line.Columns[line.Columns.Length - 2].StartsWith("#"))
                {
                    result = $"{setting.CommittedUtc.Value.ToFluxTime()}| |{setting.Author}|PERSONAL|||A|{setting.CommittedUtc.Value.ToFluxTime()}|{personalValue}|#{setting.SequenceId.ToString("X")}";
                }
                else
                {
                    result = $"{setting.CommittedUtc.Value.ToFluxTime()}| |{setting.Author}|PERSONAL|||A|{setting.CommittedUtc.Value.ToFluxTime()}|{personalValue}";
                }
                var format = new FluxLine(result);
                return format.ToSetting();
            }
            return null;
        }
    }
}
