/*
 * Holds a person's recap for one day and jurisdiction, and forecasts available hours for the
 * following days from its per-day history.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Entities
{
	public class Recap
	{
		public Recap()
		{
			RecapDayHistory = new List<RecapDayHistory>();
		}

		public DateTime ForecastDate(int index)
		{
			return Date.AddDays(index);
		}

		public TimeSpan ForecastHours(int index)
		{
			// When the forecast date falls before the end of the last reset, the full multiday
			// limit is returned.
			if (EndOfLastReset > ForecastDate(index))
			{
				return MultidayHoursLimit;
			}

			TimeSpan worktime = Available;

			// Sorts the shared list in place by Day; index must not exceed its count, or the
			// indexer throws.
			RecapDayHistory.Sort((x, y) => DateTime.Compare(x.Day, y.Day));

			for (int i = 0; i < index; ++i)
			{
				// For example, Available 10h, index 2 and relevant work of 3h and 4h give 17h.
				worktime = worktime + RecapDayHistory[i].ReleventWorkTime;
			}

			return worktime;
		}

		public int RecapId { get; set; }

		public Person Person { get; set; }
		public int PersonId { get; set; }

		public DateTime Date { get; set; }
		public string Jurisdiction { get; set; }

		public TimeSpan Available { get; set; }
		public TimeSpan Used { get; set; }
		public TimeSpan UsedOnDay { get; set; }
		public TimeSpan Forecast { get; set; }

		public TimeSpan MultidayHoursLimit { get; set; }
		public int MultidayCount { get; set; }
		public DateTime EndOfLastReset { get; set; }

		public DateTime EndOfLastMidRest { get; set; }

		public List<RecapDayHistory> RecapDayHistory { get; set; }
	}
}
