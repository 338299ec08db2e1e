/*
 * Holds one day's work, drive and on-duty totals for a Recap, each with a Relevent variant;
 * Recap.ForecastHours sums ReleventWorkTime in Day order.
 */
using System;

namespace Eclipse.Logbook.Entities
{
	public class RecapDayHistory
	{
		public int RecapDayHistoryId { get; set; }

		public Recap Recap { get; set; }
		public int RecapId { get; set; }

		public DateTime Day { get; set; }

		public TimeSpan WorkTime { get; set; }
		public TimeSpan ReleventWorkTime { get; set; }

		public TimeSpan DriveTime { get; set; }
		public TimeSpan ReleventDriveTime { get; set; }

		public TimeSpan OnDutyTime { get; set; }
		public TimeSpan ReleventOnDutyTime { get; set; }

		public DateTime PriorResetTimestamp { get; set; }
	}
}
