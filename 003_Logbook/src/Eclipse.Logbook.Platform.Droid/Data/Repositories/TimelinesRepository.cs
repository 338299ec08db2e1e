/*
 * Reads and writes timeline values; queries are sorted by TimestampUtc ascending, and writes
 * return summed adapter row counts.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data.Adapters;
using Eclipse.Logbook.Data.Criteria;
using Eclipse.Logbook.Data.Logic;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Data.Repositories
{
	/// <summary>
	/// Basic crud repository for base timelines and subclass derived timelines, returned in timestamp order.
	/// </summary>
	public class TimelinesRepository : BaseRepository
	{
		public TimelinesRepository(IDatabaseAdapter adapter) : base(adapter)
		{
		}

		public List<TimelineValueBase> Query(TimelineCriteria criteria)
		{
			if (criteria == null)
			{
				criteria = new TimelineCriteria();
			}

			return criteria.Filter(Get<TimelineValueBase>()).OrderBy(each => each.TimestampUtc).ToList();
		}

		/// <summary>
		/// Reads the table for subtype T rather than the base type, then filters and sorts it the
		/// same way.
		/// </summary>
		public List<T> Query<T>(TimelineCriteria criteria) where T : TimelineValueBase, new()
		{
			if (criteria == null)
			{
				criteria = new TimelineCriteria();
			}

			return criteria.Filter(Get<T>()).ToList().OrderBy(each => each.TimestampUtc).ToList();
		}

		public int DeleteAll()
		{
			// Removes every base-type timeline row and returns the adapter's count.
			return DeleteAll<TimelineValueBase>();
		}

		public int Save(params TimelineValueBase[] timelines)
		{
			// Each value is saved with the type argument TimelineValueBase, whatever its runtime
			// subtype; with no arguments the sum is 0.
			return timelines.Sum(timeline => Save<TimelineValueBase>(timeline));
		}

		public int Delete(params TimelineValueBase[] timelines)
		{
			return timelines.Sum(timeline => Delete<TimelineValueBase>(timeline));
		}
	}
}
