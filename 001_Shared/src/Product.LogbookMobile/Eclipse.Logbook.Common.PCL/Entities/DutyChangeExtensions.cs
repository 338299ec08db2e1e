/*
 * Query helpers that filter and order DutyChange records. ByPersonWithinRange builds on ByPerson:
 * it loads one person's records into memory, then returns those inside a time window plus the
 * latest one before it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

namespace Eclipse.Logbook.Entities
{
	public static class DutyChangeExtensions
	{
		public static IQueryable<DutyChange> ByPerson(this IQueryable<DutyChange> query, int personId)
		{
			return query.Where(each => each.PersonId == personId);
		}
		
		public static IQueryable<DutyChange> ByTime(this IQueryable<DutyChange> query, DateTime? committedUtc, DateTime timestampUtc)
		{
			return query.Where(each => each.CommittedUtc == committedUtc && each.TimestampUtc == timestampUtc);
		}
		
		public static IQueryable<DutyChange> ByLast(this IQueryable<DutyChange> query)
		{
			return query.OrderByDescending(each => each.TimestampUtc);
		}
		
		/// <summary>
		/// In-window entries come first in their loaded order, then the single latest entry before
		/// fromUtc, if there is one; both bounds are inclusive. Example: entries at 08:00, 10:00
		/// and 12:00 with a range of 09:00–12:00 give 10:00, 12:00, then 08:00.
		/// </summary>
		public static List<DutyChange> ByPersonWithinRange(this IQueryable<DutyChange> query, int personId, DateTime fromUtc, DateTime toUtc)
		{
			List<DutyChange> entries = query.ByPerson(personId).ToList();
			var result = new List<DutyChange>();
			if (entries.Any())
			{
				result.AddRange(entries.Where(each => each.TimestampUtc >= fromUtc && each.TimestampUtc <= toUtc));
				DutyChange before = entries.OrderByDescending(each => each.TimestampUtc).FirstOrDefault(each => each.TimestampUtc < fromUtc);
				if (before != null)
				{
					result.Add(before);
				}
			}
			
			return result;
		}
	}
}
