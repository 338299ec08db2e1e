/*
 * Holds recap days and derives two views from them: each day's used time as text in date order,
 * and the availability history stored on the latest day.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.Recaps
{
    public class RecapReportModel
    {
        public RecapReportModel()
        {
            Days = new List<RecapReportDay>();
        }

        public List<RecapReportDay> Days { get; set; }
        public List<RecapDayHistoryModel> HoursUsed
        {
            get
            {
                // TotalHours is truncated so hours past a day keep counting, while Minutes gives
                // the remainder; for example, 26h5m becomes "26:05".
                return Days.OrderBy(each => each.Date).Select(each => new RecapDayHistoryModel { Date = each.Date, Hours = string.Format("{0}:{1:00}", Math.Truncate(each.UsedToday.TotalHours), each.UsedToday.Minutes) }).ToList();
            }
        }

        public List<RecapDayHistoryModel> HoursAvailable
        {
            get
            {
                // The latest-dated day supplies the history, and an empty list is returned when
                // there are no days.
                var most = Days.OrderByDescending(each => each.Date).FirstOrDefault();
                return most == null ? new List<RecapDayHistoryModel>() : most.History;
            }
        }
    }
}
