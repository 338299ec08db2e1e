/*
 * Keeps integer distance readings over time in a cached timeline. Distance reads the moment at the
 * cursor, or 0 when the cursor is outside the list. AddMoment removes any moment already at the
 * timestamp, then QuickAdd stores the new one and reports it through NotifyDataAdded, with
 * FNotifyOfChanges false during the edit.
 */
using System;

namespace PrireTo.Audit
{
	/// <summary>Summary description for TLogDistanceTimeline</summary>
	internal class TLogDistanceTimeline : TCachedTimeline
	{

		protected TLogDistanceMoment CurMoment()
		{
			return (TLogDistanceMoment)(FMomentList[FCurMomentSlot]);
		}

		protected virtual int GetDistance()
		{
			if (FCurMomentSlot >= 0 && FCurMomentSlot < FMomentList.Count) return CurMoment().Distance;
			else return 0;
		}

		protected override TMoment NewMoment()
		{
			return new TLogDistanceMoment();
		}

		protected void QuickAdd(int aTimestamp, int aDistance)
		{
			TLogDistanceMoment tempMoment = new TLogDistanceMoment();
			tempMoment.Timestamp = aTimestamp;
			tempMoment.Distance = aDistance;
			// Timestamps at or past the cached end are appended; earlier ones use Insert.
			if (aTimestamp >= FLatestCachedTimestamp) Add(tempMoment);
			else Insert(tempMoment);
			NotifyDataAdded(aTimestamp, aDistance.ToString());
		}

		public void AddMoment(int aTimestamp, int aDistance)
		{
			FNotifyOfChanges = false;
			
			// Make room in the cache

			if (TimestampInCache(aTimestamp)) DeleteRange(aTimestamp, aTimestamp);

			QuickAdd(aTimestamp, aDistance);

			UpdateCacheBoundaries(aTimestamp);

			FNotifyOfChanges = true;
			
		}

		///	<summary>
		///	
		///	<para>
		///	Get accessor for TLogDistanceTimeline.Distance</para>
		/// </summary>
		/// <returns> integer</returns>
		public int Distance
		{
			get {
				return GetDistance();
			}
		}
	}
}
