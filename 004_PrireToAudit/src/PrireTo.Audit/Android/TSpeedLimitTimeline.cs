/*
 * Keeps speed limits over time in a cached timeline. Allowed falls back to DefaultSpeedLimit when
 * the cursor is outside the list. AddMoment removes any moment at the timestamp, then QuickAdd
 * appends or inserts the new limit and reports it through NotifyDataAdded. FNotifyOfChanges stays
 * false during the edit.
 */
using System;

namespace PrireTo.Audit
{
	/// <summary>Summary description for TSpeedLimitTimeline</summary>
	internal class TSpeedLimitTimeline : TCachedTimeline
	{
		protected float FDefaultSpeedLimit;

		protected TSpeedLimitMoment CurMoment()
		{
			return (TSpeedLimitMoment)(FMomentList[FCurMomentSlot]);
		}

		protected virtual float GetAllowed()
		{
			if (FCurMomentSlot >= 0 && FCurMomentSlot < FMomentList.Count) return CurMoment().Allowed;
			else return DefaultSpeedLimit;
		}

		protected override TMoment NewMoment()
		{
			return new TSpeedLimitMoment();
		}

		protected void QuickAdd(int aTimestamp, float aSpeedLimit)
		{
			TSpeedLimitMoment tempMoment = new TSpeedLimitMoment();
			tempMoment.Timestamp = aTimestamp;
			tempMoment.Allowed = aSpeedLimit;
			
			// Appends at or past the cached end; earlier timestamps go through Insert.
			if (aTimestamp >= FLatestCachedTimestamp) Add(tempMoment);
			else Insert(tempMoment);
			NotifyDataAdded(aTimestamp, aSpeedLimit.ToString());
		}

		public TSpeedLimitTimeline():base()
		{
			// 65.0 is what Allowed returns until a moment covers the cursor or the default is
			// changed.
			FDefaultSpeedLimit = 65.0f;
		}

		public void AddMoment(int aTimestamp, float aSpeedLimit)
		{
			FNotifyOfChanges = false;

			if (TimestampInCache(aTimestamp)) DeleteRange(aTimestamp, aTimestamp);
			QuickAdd(aTimestamp, aSpeedLimit);

			UpdateCacheBoundaries(aTimestamp);

			FNotifyOfChanges = true;
		}

		public float Allowed
		{
			get {
				
				return GetAllowed();
			}
		}

		public float DefaultSpeedLimit
		{
			get {
				
				return FDefaultSpeedLimit;
			}
			set {
				
				FDefaultSpeedLimit = value;
			}
		}

	}
}
