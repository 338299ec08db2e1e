/*
 * Creates EmploymentDay rows for each employment whose FinishTimestamp is null, either for one
 * date or for each step of a date range. Each method saves its rows with a single DataStore.Save
 * call.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Data;
using System.Linq.Expressions;
using System.Linq;
using Eclipse.Logbook.Extensions;

namespace Eclipse.Logbook.Entities
{
	public class EmploymentDay : BaseEntity<EmploymentDay>
	{
		public static void InitializeOnDate(DateTime date)
		{
			// ToList loads the employments before any rows are added.
			foreach (Employment employment in DataStore.Get<Employment>().Where(each => each.FinishTimestamp == null).ToList())
			{
				DataStore.Add<EmploymentDay>(new EmploymentDay
				{
					EmploymentId = employment.EmploymentId,
					Date = date
				});
			}
			DataStore.Save();
		}
		
		public static void InitializeDateRange(DateTime start, DateTime end)
		{
			List<Employment> active = DataStore.Get<Employment>().Where(each => each.FinishTimestamp == null).ToList();
			// Steps one day at a time from start via EachIntervalUntil. The employment list is
			// loaded once and reused for every day, so the rows added equal the number of days
			// times the number of active employments.
			var intervals = start.EachIntervalUntil(end, TimeSpan.FromDays(1));
			foreach (DateTime moment in intervals)
			{
				foreach (Employment employment in active)
				{
					DataStore.Add<EmploymentDay>(new EmploymentDay
					{
						EmploymentId = employment.EmploymentId,
						Date = moment
					});
				}
			}
			DataStore.Save();
		}
		
		public int EmploymentDayId
		{
			get;
			set;
		}
		
		public DateTime Date
		{
			get;
			set;
		}
		
		public Employment Employment
		{
			get;
			set;
		}
		
		public int EmploymentId
		{
			get;
			set;
		}
		
		public DayStatusTypes Status
		{
			get;
			set;
		}
	}
}
