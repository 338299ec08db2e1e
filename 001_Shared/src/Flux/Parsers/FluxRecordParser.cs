/*
 * Creates any FluxRecord subtype with its type and, unless told not to, the columns every record
 * shares. Each specific parser starts from this before reading its own columns.
 */
using System;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux.Parsers
{
    public static class FluxRecordParser<T>
        where T : FluxRecord, new()
    {
        public static T Create(FluxLine line, bool setCommonColumns)
        {
            var record = new T
            {
                Type = line.Type,
            };

            if (setCommonColumns)
            {
                // This stays null when column 0 is not a Flux date; the setting and personal use
                // parsers return null in that case.
                record.CommittedUtc = line.Columns[0].FromFluxDate();
                record.CarryForward = line.Columns[1] == "*";
                record.Author = line.Columns[2];
                record.RecordType = line.Columns[3];

                // FluxLine always ends Raw with a pipe, so the last column is empty and any
                // sequence id sits second to last, e.g. #1A gives 26.
                if (line.Columns[line.Columns.Length - 2].StartsWith("#"))
                {
                    string sequenceIdString = line.Columns[line.Columns.Length - 2].Replace("#", "");
                    record.SequenceId = Convert.ToUInt16(sequenceIdString, 16);
                }
            }
            return record;
        }

        public static T Create(FluxLine line)
        {
            return Create(line, true);
        }
    }
}
