/*
 * Keeps rest-type codes in an in-memory timeline. The code at the cursor is read, or 0 when the
 * cursor is outside the list.
 */
using System;

namespace PrireTo.Audit
{
	/// <summary>Summary description for TRestTimeline</summary>
	internal class TRestTimeline : TMemoryTimeline
	{

		protected TRestMoment CurMoment()
		{
			return (TRestMoment)(FMomentList[FCurMomentSlot]);
		}

		protected virtual int GetRestType()
		{
			if (FCurMomentSlot >= 0 && FCurMomentSlot < FMomentList.Count) return CurMoment().RestType;
			else return 0;
		}

		protected override TMoment NewMoment()
		{
			return new TRestMoment();
		}

		public void Modify(int curTimestamp, int curSetting)
		{
			bool wasModified = false;

			int localSlot = 0;
			// Changes only the first moment whose timestamp matches exactly.
			while (!wasModified && localSlot < FMomentList.Count)
			{
				if (((TRestMoment)(FMomentList[localSlot])).Timestamp == curTimestamp)
				{
					wasModified = true;
					((TRestMoment)(FMomentList[localSlot])).RestType = curSetting;
				}
				localSlot = localSlot + 1;
			}
			// When no moment matched, adds a new one, so Modify either sets or adds.
			if (!wasModified) QuickInsert(curTimestamp, curSetting);
		}

		public void QuickInsert(int curTimestamp, int curRestType)
		{
			TRestMoment tempMoment = new TRestMoment();
			tempMoment.Timestamp = curTimestamp;
			tempMoment.RestType = curRestType;
			// Always uses Insert, with no append path or cache-boundary update as in the cached
			// timelines.
			Insert(tempMoment);
		}

		public int RestType
		{
			get {
				return GetRestType();
			}
		}
	}
}
