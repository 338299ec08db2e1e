/*
 * Reads a vehicle defect line after the common columns: record hash from column 4, timestamp from
 * 6, reporting driver from 7, tractor from 8, status from 9 and description from 10.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux.Parsers
{
    public static class FluxVehicleDefectParser
    {
        public static FluxVehicleDefect Create(FluxLine line)
        {
            var record = FluxRecordParser<FluxVehicleDefect>.Create(line);

            if (line.Columns.Count() < 11)
            {
                throw new ArgumentException("Less than eleven columns in vehicle defect line.");
            }

            var type = line.Columns[9].ToInt();
            // The status must be 0 to 3 before it is cast to FluxVehicleDefectStatus, so an
            // out-of-range value throws instead of yielding an undefined enum value.
            if (type < 0 || type > 3)
            {
                throw new ArgumentException("Invalid vehicle defect status: " + line.Columns[9]);
            }

            record.RecordHash = line.Columns[4];
            record.TimestampUtc = line.Columns[6].FromFluxDate().Value;
            int reportingDriverId = line.Columns[7].ToInt();
            record.ReportingDriverId = reportingDriverId;
            record.Tractor = line.Columns[8];
            record.Status = (FluxVehicleDefectStatus)line.Columns[9].ToInt();
            record.Description = line.Columns[10];
            return record;
        }
    }
}
