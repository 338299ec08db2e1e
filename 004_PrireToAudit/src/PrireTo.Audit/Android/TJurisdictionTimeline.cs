/*
 * Keeps jurisdiction codes over time in a cached timeline and returns DefaultJurisCode when the
 * cursor is outside the list. AddMoment replaces whatever moment sits at a timestamp. Modify edits
 * a code in place. ClearDuplicates removes moments that repeat the previous kept code or share its
 * timestamp.
 */
using System;

namespace PrireTo.Audit
{
	/// <summary>Summary description for TJurisdictionTimeline</summary>
	internal class TJurisdictionTimeline : TCachedTimeline
	{
		protected string FDefaultJurisCode;

		protected TJurisdictionMoment CurMoment()
		{
			return (TJurisdictionMoment)(FMomentList[FCurMomentSlot]);
		}

		protected virtual string GetJurisCode()
		{
			if (FCurMomentSlot >= 0 && FCurMomentSlot < FMomentList.Count) return CurMoment().JurisCode;
			else return DefaultJurisCode;
		}

		protected override TMoment NewMoment()
		{
			return new TJurisdictionMoment();
		}

		public TJurisdictionTimeline():base()
		{
			FDefaultJurisCode = "Null";
		}

		public void AddMoment(int aTimestamp, string aJurisCode)
		{
			FNotifyOfChanges = false;

			// Clears a slot for the new moment, since the public QuickAdd alone would leave an
			// older moment at the same timestamp.
			if (TimestampInCache(aTimestamp)) DeleteRange(aTimestamp, aTimestamp);
			QuickAdd(aTimestamp, aJurisCode);

			UpdateCacheBoundaries(aTimestamp);

			// This class has no observer list, so no Notify follows the edit.
			FNotifyOfChanges = true;
		}

		public void Modify(int aTimestamp, string aJurisCode)
		{
			bool wasModified = false;
			int localSlot = 0;
			// Scans from slot 0 and changes only the first moment with an exactly equal timestamp.
			// With no match, nothing is changed or added.
			while (!wasModified && localSlot < FMomentList.Count)
			{
				if (((TJurisdictionMoment)(FMomentList[localSlot])).Timestamp == aTimestamp)
				{
					wasModified = true;
					((TJurisdictionMoment)(FMomentList[localSlot])).JurisCode = aJurisCode;
				}
				localSlot = localSlot + 1;
			}
		}

		public override void MoveOnOrAfter(int searchTs)
		{
			base.MoveOnOrAfter(searchTs);
		}

		public override void MoveOnOrBefore(int searchTs)
		{
			base.MoveOnOrBefore(searchTs);
		}

		public void QuickAdd(int aTimestamp, string aJurisCode)
		{
			TJurisdictionMoment tempMoment = new TJurisdictionMoment();
			tempMoment.Timestamp = aTimestamp;
			tempMoment.JurisCode = aJurisCode;
			if (aTimestamp >= FLatestCachedTimestamp) Add(tempMoment);
			else Insert(tempMoment);
			NotifyDataAdded(aTimestamp, aJurisCode);
		}

		public void ClearDuplicates()
		{
			int i;
			string lastJurisCode = "*NONE*";
			// Starting values match no real code, so the first real moment is always kept.
			int lastTimestamp = Int32.MaxValue;
			TObjectList duplicateSlots = new TObjectList();
			for (int pass = 0; pass <= FMomentList.Count - 1; pass++)
			{
				bool lastOneWasForced = false;
				TJurisdictionMoment localMoment = (TJurisdictionMoment)(FMomentList[pass]);
				// Moments stamped Int32.MinValue are skipped and do not change the last kept code
				// or timestamp.
				if (localMoment.Timestamp == Int32.MinValue)
				{
					// nothing to do
				}
				else
				{
					// A moment is dropped if it repeats the last kept code, or has the last kept
					// timestamp. For example, A@10, A@20, B@20 keeps A@10 and B@20, because the
					// last kept timestamp is still 10. A@10, B@10 keeps only A@10.
					if (lastJurisCode == localMoment.JurisCode) duplicateSlots.Add(new TIntObject(pass));
					else if (!lastOneWasForced && lastTimestamp == localMoment.Timestamp) duplicateSlots.Add(new TIntObject(pass));
					else
					{
						lastTimestamp = localMoment.Timestamp;
						lastJurisCode = localMoment.JurisCode;
					}
				}
			}
			// Deletes from the highest slot down, so the recorded indices stay valid as items are
			// removed.
			for (i = duplicateSlots.Count - 1; i >= 0; i--)
			{
				FMomentList.Delete(((TIntObject)(duplicateSlots[i])).Value);
			}
			duplicateSlots.Free();
		}

		public string JurisCode
		{
			get {
				
				return GetJurisCode();
			}
		}

		public string DefaultJurisCode
		{
			get {
				
				return FDefaultJurisCode;
			}
			set {
				
				FDefaultJurisCode = value;
			}
		}

	}
}
