/*
 * Draws a daily log onto one Letter page with PdfPig and writes the bytes to path, replacing any
 * file there. BuildPdfLog places the header and particulars, then DrawGrid draws the status rows
 * and hour lines, DrawDutyLine traces the statuses across them, and the totals go below the grid.
 * Positions are PDF points from the bottom-left corner, so a smaller y is lower on the page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Shared.Validation.Types;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace Eclipse.Logbook.Pdf
{
    /// <summary>
    /// Writes a driver's daily log as a one-page PDF: the log's particulars, the 24-hour grid with the duty line, and the totals.
    /// </summary>
    public class PdfLogMaker
    {
        private static readonly string[] rowNames = { "Off Duty", "Sleeper Berth", "Driving", "On Duty" };

        /// <summary>
        /// The grid spans x 100 to 580 and y 430 down to 350, so one hour is 480 / 24 = 20 points
        /// wide.
        /// </summary>
        private const double gridLeft = 100, gridTop = 430, gridWidth = 480, rowHeight = 20;

        public void BuildPdfLog(DriversDailyLog log, string path)
        {
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Helvetica);
            var bold = builder.AddStandard14Font(Standard14Font.HelveticaBold);
            var page = builder.AddPage(PageSize.Letter);

            page.AddText("Driver's Daily Log", 16, new PdfPoint(36, 750), bold);
            page.AddText(log.Day.ToString("MM/dd/yyyy") + "  (" + log.Timezone + " " + log.TimezoneOffsetFromUtc + ")", 11, new PdfPoint(400, 750), font);

            var lines = new List<string>
            {
                "Driver: " + log.DriverName + "   Id: " + log.DriverIdNumber,
                "Co-drivers: " + log.CoDrivers,
                "Carrier: " + log.CarrierNumber + "  " + string.Join(", ", log.CarrierInfo),
                "Home terminal: " + string.Join(", ", log.HomeTerminalInfo),
                "Tractors: " + log.Tractors + "   Trailers: " + log.Trailers,
                "Shipping documents: " + log.ShippingDocs,
                "Distance driven: " + log.DistanceDriven.ToString("0.#") + " mi"
            };
            // Lines step down 16 points from y 715, so the seventh line sits at 619, above the
            // hour labels at 433.
            for (int i = 0; i < lines.Count; i++)
                page.AddText(lines[i], 10, new PdfPoint(36, 715 - i * 16), font);

            DrawGrid(page, font);
            DrawDutyLine(page, log);

            // Totals start 30 points under the grid, at 430 - 80 - 30 = 320, and step down 14
            // points each.
            for (int i = 0; i < log.DutyTotals.Count; i++)
                page.AddText(log.DutyTotals[i], 10, new PdfPoint(36, gridTop - 4 * rowHeight - 30 - i * 14), font);

            File.WriteAllBytes(path, builder.Build());
        }

        private static void DrawGrid(PdfPageBuilder page, PdfDocumentBuilder.AddedFont font)
        {
            for (int row = 0; row < rowNames.Length; row++)
            {
                page.AddText(rowNames[row], 9, new PdfPoint(36, gridTop - (row + 1) * rowHeight + 6), font);
                page.DrawRectangle(new PdfPoint(gridLeft, gridTop - (row + 1) * rowHeight), gridWidth, rowHeight, 0.5);
            }
            for (int hour = 0; hour <= 24; hour++)
            {
                var x = gridLeft + hour * gridWidth / 24;
                page.DrawLine(new PdfPoint(x, gridTop), new PdfPoint(x, gridTop - 4 * rowHeight), 0.25);
                if (hour < 24)
                    page.AddText(hour == 0 ? "M" : hour == 12 ? "N" : (hour % 12).ToString(), 7, new PdfPoint(x + 2, gridTop + 3), font);
            }
        }

        /// <summary>
        /// The duty line: each status held from its moment to the next, within the log's local day.
        /// </summary>
        private static void DrawDutyLine(PdfPageBuilder page, DriversDailyLog log)
        {
            var dayStart = log.Day.Date;
            // Only statuses 1 to 4 are drawn, matching the rows in rowNames order. Times are
            // converted to the log's timezone and sorted before tracing.
            var moments = log.DutyMoments
                .Where(m => m.DutyStatus >= 1 && m.DutyStatus <= 4)
                .Select(m => new { Local = CurrentTime.UtcToLocal(m.TimestampUtc, log.Timezone), m.DutyStatus })
                .OrderBy(m => m.Local)
                .ToList();
            PdfPoint? last = null;
            for (int i = 0; i < moments.Count; i++)
            {
                // Each status runs until the next moment, or until midnight for the last one,
                // clipped to the log's day. A span left empty by clipping is skipped.
                var from = moments[i].Local < dayStart ? dayStart : moments[i].Local;
                var to = i + 1 < moments.Count ? moments[i + 1].Local : dayStart.AddDays(1);
                if (to > dayStart.AddDays(1))
                    to = dayStart.AddDays(1);
                if (to <= from)
                    continue;
                // Status s sits mid-row: Driving (3) gives y = 430 - 2.5 * 20 = 380, and 06:30
                // gives x = 100 + 6.5 * 20 = 230.
                var y = gridTop - (moments[i].DutyStatus - 0.5) * rowHeight;
                var start = new PdfPoint(gridLeft + (from - dayStart).TotalHours * gridWidth / 24, y);
                var end = new PdfPoint(gridLeft + (to - dayStart).TotalHours * gridWidth / 24, y);
                // A vertical joint links the previous segment's end to this start.
                if (last.HasValue)
                    page.DrawLine(last.Value, start, 1.5);
                page.DrawLine(start, end, 1.5);
                last = end;
            }
        }
    }
}
