/*
 * Queries, saves and deletes vehicle defects through the base adapter; query results keep the
 * adapter's order.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data.Adapters;
using Eclipse.Logbook.Data.Criteria;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Data.Repositories
{
	/// <summary>
	/// VehicleDefectsRepository. Basic crud repository for vehicle defects.
	/// </summary>
	public class VehicleDefectsRepository : BaseRepository
	{
		public VehicleDefectsRepository(IDatabaseAdapter adapter) : base(adapter)
		{
		}

		public List<VehicleDefect> Query(VehicleDefectCriteria criteria)
		{
			if (criteria == null)
			{
				criteria = new VehicleDefectCriteria();
			}

			return criteria.Filter(Get<VehicleDefect>()).ToList();
		}

		public int Save(params VehicleDefect[] defects)
		{
			// Returns the sum of the per-defect adapter counts; a call with no defects returns 0.
			return defects.Sum(defect => Save<VehicleDefect>(defect));
		}

		public int Delete(params VehicleDefect[] defects)
		{
			// Deletes one defect at a time and sums the results the same way.
			return defects.Sum(defect => Delete<VehicleDefect>(defect));
		}
	}
}
