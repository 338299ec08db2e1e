/*
 * Collects report days and exposes the history of the latest-dated day.
 */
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
        /// <summary>
        /// Sorts Days by date, newest first, and returns that day's own History list, or a new
        /// empty list when Days is empty.
        /// </summary>
        public List<RecapDayHistoryModel> HoursUsed
        {
            get
            {
                var most = Days.OrderByDescending(each => each.Date).FirstOrDefault();
                return most == null ? new List<RecapDayHistoryModel>() : most.History;
            }
        }

        /// <summary>
        /// Uses the same lookup as HoursUsed, so both return the same list.
        /// </summary>
        public List<RecapDayHistoryModel> HoursAvailable
        {
            get
            {
                var most = Days.OrderByDescending(each => each.Date).FirstOrDefault();
                return most == null ? new List<RecapDayHistoryModel>() : most.History;
            }
        }
    }
}
