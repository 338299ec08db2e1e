/*
 * Applies each set condition in turn, so every set condition must hold; unset ones (a DriverId of
 * zero or less, null dates, IsUncommitted false) filter nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Data.Criteria
{
	public class DutyMomentCriteria
	{
		public int DriverId { get; set; }
		public DateTime? CommittedUtc { get; set; }
		public DateTime? TimestampUtc { get; set; }
		public DateTime? PriorTo { get; set; }
		public bool IsUncommitted { get; set; }

		public IEnumerable<DutyMoment> Filter(IEnumerable<DutyMoment> dutyMoments)
		{
			if (DriverId > 0)
			{
				dutyMoments = dutyMoments.Where(each => each.DriverId == DriverId);
			}

			if (CommittedUtc != null)
			{
				dutyMoments = dutyMoments.Where(each => each.CommittedUtc == CommittedUtc);
			}

			if (TimestampUtc != null)
			{
				dutyMoments = dutyMoments.Where(each => each.TimestampUtc == TimestampUtc);
			}

			if (PriorTo != null)
			{
				// The comparison is strict, so a moment stamped exactly at PriorTo is excluded.
				dutyMoments = dutyMoments.Where(each => each.TimestampUtc < PriorTo);
			}

			if (IsUncommitted)
			{
				// Commit times before EarliestValidDatabaseDate, or at or after
				// LatestValidDatabaseDate, count as uncommitted; for example, the
				// PersistedButNotCommited value 2899-12-12 matches.
				dutyMoments = dutyMoments.Where(each => each.CommittedUtc < LogbookDatabaseContext.EarliestValidDatabaseDate || each.CommittedUtc >= LogbookDatabaseContext.LatestValidDatabaseDate);
			}
			
			return dutyMoments;
		}
	}
}
