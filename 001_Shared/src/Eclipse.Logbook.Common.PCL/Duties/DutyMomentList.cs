/*
 * Holds a driver's duty moments as a list that the flux container can fill, query and trim through
 * IFluxCollection. RangeWithHardSpinUp cuts a time window and prepends the status in force at its
 * start. The explicit interface members cast incoming items to DutyMoment, and they order their
 * results by CommittedUtc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// The duty moments of a driver, in the flux container's shape
	/// </summary>
	public class DutyMomentList : List<DutyMoment>, IFluxCollection
	{
		public static readonly DateTime PersistedButNotCommited = DutyMoment.PersistedButNotCommited;

		public FluxOwnerType OwnerType { get; set; }
		public int DriverId { get; set; }
		public string TractorNumber { get; set; }
		public bool IsLoading { get; set; }

		public void Add(IEnumerable<DutyMoment> moments)
		{
			AddRange(moments);
		}

		public void SortByReplayOrder()
		{
			Sort(new DutySettingReplayComparer());
		}

		/// <summary>
		/// The moments from through to, led by the moment in force at from, moved to from
		/// </summary>
		public DutyMomentList RangeWithHardSpinUp(DateTime from, DateTime to)
		{
			var range = new DutyMomentList();
			DutyMoment spinUp = null;
			// The list need not be sorted. Among moments before from, the latest one wins, and on
			// equal timestamps the later one in the list wins. Both ends of the range are
			// inclusive.
			foreach (var moment in this)
			{
				if (moment.TimestampUtc < from)
				{
					if (spinUp == null || moment.TimestampUtc >= spinUp.TimestampUtc) spinUp = moment;
				}
				else if (moment.TimestampUtc <= to)
				{
					range.Add(moment);
				}
			}
			if (spinUp != null)
			{
				// For example, with moments at 08:00 and 09:30 and a window of 09:00–10:00, the
				// result is a copy of the 08:00 status stamped 09:00, followed by the 09:30
				// moment.
				range.Insert(0, new DutyMoment(from, spinUp.DutyStatus)
				{
					DriverId = spinUp.DriverId,
					CommittedUtc = spinUp.CommittedUtc,
					Author = spinUp.Author,
					SequenceId = spinUp.SequenceId
				});
			}
			return range;
		}

		public DutyMomentList After(DateTime timestampUtc)
		{
			var after = new DutyMomentList();
			// Strictly after: a moment exactly at timestampUtc is left out.
			after.AddRange(this.Where(moment => moment.TimestampUtc > timestampUtc));
			return after;
		}

		public DateTime LatestGridTimeThatsCommitted
		{
			get
			{
				// Stays DateTime.MinValue when no moment is committed.
				var latest = DateTime.MinValue;
				foreach (var moment in this)
				{
					if (moment.IsCommitted && moment.TimestampUtc > latest) latest = moment.TimestampUtc;
				}
				return latest;
			}
		}

		void IFluxCollection.Add(object item)
		{
			Add((DutyMoment)item);
		}

		void IFluxCollection.AddRange(IList items)
		{
			foreach (object item in items)
			{
				Add((DutyMoment)item);
			}
		}

		bool IFluxCollection.ShouldClearOnNoTractor() { return false; }

		string IFluxCollection.Last()
		{
			// An empty list returns "None" instead of indexing.
			if (Count <= 0) return "None";
			var item = this[Count - 1];
			return $"Committed: {item.CommittedUtc} Timestamp: {item.TimestampUtc} Value: {item.DutyStatus}";
		}

		IList IFluxCollection.AllRecords(Type objectType)
		{
			return this.OrderBy(moment => moment.CommittedUtc).ToList();
		}

		IList IFluxCollection.CommittedOnOrAfter(Type objectType, DateTime latestCommitted)
		{
			return this.Where(moment => moment.CommittedUtc >= latestCommitted).OrderBy(moment => moment.CommittedUtc).ToList();
		}

		void IFluxCollection.LimitByTimestampRange(Type objectType, DateTime startingAt, DateTime endingBefore)
		{
			// Moments exactly at startingAt or endingBefore are kept; only those outside both
			// bounds are removed.
			RemoveAll(moment => moment.TimestampUtc < startingAt || moment.TimestampUtc > endingBefore);
		}
	}
}
