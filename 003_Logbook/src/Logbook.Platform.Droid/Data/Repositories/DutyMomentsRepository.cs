/*
 * Queries, saves and deletes duty moments through the base adapter; Save takes one moment, while
 * Delete takes any number and sums their counts.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data.Adapters;
using Eclipse.Logbook.Data.Criteria;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Data.Repositories
{
	/// <summary>
	/// Basic crud repository for DutyMoments.
	/// </summary>
	public class DutyMomentsRepository : BaseRepository
	{
		public DutyMomentsRepository(IDatabaseAdapter adapter) : base(adapter)
		{
		}

		public List<DutyMoment> Query(DutyMomentCriteria criteria)
		{
			if (criteria == null)
			{
				criteria = new DutyMomentCriteria();
			}

			// Results keep the adapter's order; unlike credentials or timelines, no sort is
			// applied.
			return criteria.Filter(Get<DutyMoment>()).ToList();
		}

		public int Save(DutyMoment moment)
		{
			return Save<DutyMoment>(moment);
		}

		public int Delete(params DutyMoment[] moments)
		{
			return moments.Sum(moment => Delete<DutyMoment>(moment));
		}
	}
}
