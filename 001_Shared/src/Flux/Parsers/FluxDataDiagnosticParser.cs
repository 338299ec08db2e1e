/*
 * Reads a diagnostics line into a FluxDataDiagnostic after the common columns: column 4 gives the
 * status, and the column count decides where tractor and disk capacity come from.
 */
using System;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux.Parsers
{
    public class FluxDataDiagnosticParser
    {
        public static FluxDataDiagnostic Create(FluxLine line)
        {
            var record = FluxRecordParser<FluxDataDiagnostic>.Create(line);

            if (line.Columns.Length < 6)
            {
                throw new ArgumentException("Less than seven columns in data diagnostic line.");
            }

            //Both new and old styles
            record.Status = line.Columns[4] == "1";

            //we don't use this
            record.Tractor = string.Empty;

            //old style - 9 columns
            if (line.Columns.Length <= 9)
            {
                // With up to nine columns, tractor is column 5 and disk capacity is column 6. With
                // exactly eleven, only disk capacity is read, from column 8. With ten, disk
                // capacity stays null.
                record.Tractor = line.Columns[5];
                record.DiskCapacity = line.Columns[6];
            }
            else if (line.Columns.Length == 11)
            {
                record.DiskCapacity = line.Columns[8];
            }

            return record;
        }
    }
}
