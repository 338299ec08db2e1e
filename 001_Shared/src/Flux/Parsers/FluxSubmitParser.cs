/*
 * Builds a FluxSubmit from a submit line in either an older layout or version A, chosen by whether
 * column 4 is a single character. Version A follows the token FluxSubmitReceipt signs, after one
 * leading column: version, submit time, next required submit, serial and server signature in
 * columns 4 to 8. Both layouts also keep the text before the signature as Payload.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Shared.Flux.Domain;
using Eclipse.Logbook.Shared.Utility;

namespace Eclipse.Logbook.Shared.Flux.Parsers
{
    public static class FluxSubmitParser
    {
        /// <summary>
        /// Create a FluxSubmit object from the given FluxLine.
        /// </summary>
        /// <param name="line">The line to convert.</param>
        /// <returns>FluxSubmit.</returns>
        public static FluxSubmit Create(FluxLine line)
        {
            var fluxSubmit = FluxRecordParser<FluxSubmit>.Create(line);

            if (line.Columns.Length < 7)
            {
                throw new ArgumentException("Less than seven columns in submit line.");
            }

            switch (GetRecordVersion(line))
            {
                case "0":
                    PopulateVersion0(line, fluxSubmit);
                    break;

                case "A":
                    PopulateVersionA(line, fluxSubmit);
                    break;

                default:
                    throw new Exception("Unknown duty change format.");
            }

            return fluxSubmit;
        }

        private static void PopulateVersion0(FluxLine line, FluxSubmit submit)
        {
            if (line.Columns.Count() < 6)
            {
                throw new ArgumentException("Less than six columns in submit line.");
            }

            // The older layout has no version or serial column, so both are fixed here and its
            // dates sit in columns 3 and 4.
            submit.RecordVersion = "0";
            submit.RecordType = "SUBMIT";
            submit.SubmittedUtc = line.Columns[3].FromFluxDate();
            submit.NextRequiredSubmitUtc = line.Columns[4].FromFluxDate();
            submit.SerialNumber = 0;
            submit.ServerSignature = line.Columns[5];
            submit.Payload = GetSubmitPayload(line, 5);
        }

        private static void PopulateVersionA(FluxLine line, FluxSubmit submit)
        {
            if (line.Columns.Count() < 10)
            {
                throw new ArgumentException("Less than ten columns in submit line.");
            }

            submit.RecordVersion = line.Columns[4];
            submit.SubmittedUtc = line.Columns[5].FromFluxDate();
            submit.NextRequiredSubmitUtc = line.Columns[6].FromFluxDate();
            submit.SerialNumber = line.Columns[7].ToInt();
            submit.ServerSignature = line.Columns[8];
            submit.Payload = GetSubmitPayload(line, 8);
        }

        public static string GetSubmitPayload(FluxLine line, int signatureColumn)
        {
            // Skips column 0, then copies characters up to the pipe that opens signatureColumn.
            // E.g. Raw X|>|MASTER|SUBMIT|A|d1|d2|123|SIG| with column 8 yields
            // >|MASTER|SUBMIT|A|d1|d2|123. It works on Raw, so padding trimmed from Columns is
            // kept.
            var start = line.Raw.IndexOf('|') + 1;
            var raw = line.Raw.Substring(start);
            var value = "";
            var col = 1;
            foreach (var character in raw)
            {
                if (character == '|') { col++; }
                if (col == signatureColumn) { break; }
                value += character;
            }
            return value;
        }

        private static string GetRecordVersion(FluxLine line)
        {
            // Column 4 holds A in version A but a date in the older layout, so only a
            // one-character value counts as a version.
            string version = line.Columns[4];
            if (version.Length == 1)
            {
                return version;
            }
            return "0";
        }
    }
}
