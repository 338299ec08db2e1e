/*
 * Turns a Recap entity into a report row. The row holds the recap's time totals, its jurisdiction,
 * and a per-day history built from the recap's forecast at each multiday step.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Recaps
{
    public class RecapReportDay
    {
        public RecapReportDay(Recap recap)
        {
            Date = recap.Date;
            UsedToday = recap.UsedOnDay;
            TotalUsed = recap.Used;
            Available = recap.Available;
            NextAvailable = recap.Forecast;
            Ruleset = recap.Jurisdiction;
            History = new List<RecapDayHistoryModel>();
            // Steps run from 1 to MultidayCount inclusive, so a count of 0 leaves History empty.
            for (var i = 1; i <= recap.MultidayCount; i++)
            {
                var fore = recap.ForecastHours(i);
                // Whole hours come from truncated TotalHours, so spans longer than a day keep
                // counting; for example, 26 h 5 min gives "26:05".
                History.Add(new RecapDayHistoryModel {Date = recap.ForecastDate(i), Hours = string.Format("{0}:{1:00}", Math.Truncate(fore.TotalHours), fore.Minutes)});
            }
        }
        public DateTime Date { get; set; }
        public TimeSpan UsedToday { get; set; }
        public TimeSpan TotalUsed { get; set; }
        public TimeSpan Available { get; set; }
        public TimeSpan NextAvailable { get; set; }
        public string Ruleset { get; set; }
        public List<RecapDayHistoryModel> History { get; set; }
    }
}
