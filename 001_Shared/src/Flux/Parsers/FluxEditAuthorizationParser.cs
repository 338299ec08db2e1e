/*
 * Reads an edit request line after the common columns: edit time from column 5, creating driver
 * from 6 and reason from 7, then approval time, approver and notes from 8 to 10.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux.Parsers
{
    public static class FluxEditAuthorizationParser
    {
        public static FluxEditAuthorization Create(FluxLine line)
        {
            var record = FluxRecordParser<FluxEditAuthorization>.Create(line);

            if (line.Columns.Count() < 10)
            {
                throw new ArgumentException("Less than ten columns in vehicle defect line.");
            }

            record.TimeOfEditUtc = line.Columns[5].FromFluxDate().Value;
            record.CreatorDriverId = line.Columns[6].ToInt();
            record.Reason = line.Columns[7];
            // Unlike the edit time, the approval time is kept nullable, so a request with a blank
            // approval column still parses.
            record.ApprovalTimestamp = line.Columns[8].FromFluxDate();
            int approverPersonId;
            record.ApproverPersonId = null;
            // The approver stays null unless column 9 is a whole number.
            if (int.TryParse(line.Columns[9], out approverPersonId))
            {
                record.ApproverPersonId = approverPersonId;
            }
            record.ApprovalNotes = line.Columns[10];

            return record;
        }
    }
}
