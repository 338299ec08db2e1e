using System;
using System.Collections.Generic;
using Eclipse.Logbook.Types;
namespace Eclipse.Logbook.Core.View.DutyGridView
{
	/// <summary>
	/// Segments keyed by start time; each lasts until the next one starts, and the last until
	/// DisplayEnd. The dirty range covers times touched by Set since ClearDirtyTimes.
	/// </summary>
	public class DutySegmentBuilder : IDisposable
	{
		private EsSortedList<DateTime,DutySegment> dutySegments;

		public DateTime displayEnd;
		public DateTime DisplayEnd
		{
			get{ return displayEnd;}
			// Only assigning through the property recomputes the last segment's finish; writing
			// displayEnd directly leaves it unchanged.
			set{
				displayEnd = value;
				var count = SegmentCount ();
				if (count > 0) {
					RebuildSegments (count-1, count-1);
				}
			}
		}

		/// <summary>
		/// A segment with this status is removed at the next rebuild of its range.
		/// </summary>
		private const int DELETED_FLAG = -1; 

		public DutySegmentBuilder()
		{
			dutySegments = new EsSortedList<DateTime,DutySegment> ();
			ClearDirtyTimes ();
			DefaultVisibility = true;
		}

		public void Dispose ()
		{
			dutySegments.Clear ();
			dutySegments = null;
		}

		public void Reset()
		{
			dutySegments.Clear ();
			ClearDirtyTimes ();
		}

		/// <summary>
		/// Gets the lowest dirty time.
		/// </summary>
		/// <value>The lowest dirty time.</value>
		/// <remarks>lowestDirtyTime is the earliest time where the first dusSetting in the history is
		/// passed along to the builder to find which dutySegment it belongs to</remarks>
		public DateTime LowestDirtyTime {
			get;
			private set;
		}

		/// <summary>
		/// Gets the highest dirty time.
		/// </summary>
		/// <value>The highest dirty time.</value>
		/// <remarks>highestDirtyTime is the time where the last dusSetting in the history 
		/// is no longer the current dutySegment. Since each dutySetting in the history belongs
		/// in the dutySegment before the next dutySetting, the highest dirty time is the time
		/// when a new dutySetting is added which belongs in a different dutySegment. Note that
		/// we can look ahead in the dataset: if 5 minutes of driving are added after 5 minutes
		/// worth of drive settings exist, the highestDirtyTime is 10 minutes after the last 
		/// drive setting is added or updated.</remarks>
		public DateTime HighestDirtyTime {
			get;
			private set;
		}

		public void ClearDirtyTimes()
		{
			// MaxValue and MinValue, so the first Set narrows both, and HasDirtyTimes stays false
			// until then.
			LowestDirtyTime = DateTime.MaxValue;
			HighestDirtyTime = DateTime.MinValue;
		}

		public int SegmentCount()
		{
			return dutySegments.Count;
		}

		public DutySegment Segment(int index)
		{
			if (index >= dutySegments.Count) {
				return null;
			}
			return dutySegments.Values [index];
		}

		private bool Upsert(DutyMoment dutySetting)
		{
			// An existing start time keeps its segment and visibility; only the status changes.
			// Returns whether the key existed.
			bool hasValue = dutySegments.ContainsKey (dutySetting.TimestampUtc);
			if (hasValue) {
				dutySegments [dutySetting.TimestampUtc].DutyStatus = dutySetting.DutyStatus;
				return hasValue;
			}

			DutySegment thisDutySegment = new DutySegment (dutySetting.DutyStatus, dutySetting.TimestampUtc);
			thisDutySegment.IsVisible = DefaultVisibility;
			dutySegments.Add (dutySetting.TimestampUtc, thisDutySegment);
			return hasValue;
		}

		/// <summary>
		/// Sets a duty setting from an existing history
		/// </summary>
		/// <remarks>When we remove a duty setting from a history, we still need to recalculate the particular
		/// dutySegments it originally belonged to as well as the  duty setting after it. We find obsolete
		/// dutySegments from the duty setting removed to the following duty setting. In order to do that,
		/// we'll set the following duty setting twice. This also allows us to merge obsolete dutySegments.</remarks>
		public void Set(DutyMoment newMoment, DutyMoment followingMomentToPreserve)
		{
			Upsert (newMoment);
			var slot = dutySegments.IndexOfKey (newMoment.TimestampUtc);
			var previousSlot = slot - 1;
			// The dirty range reaches from the previous segment's start to the following segment's
			// finish. These are read before the rebuild, so the range covers the old layout. At
			// either end of the list it opens to MinValue or MaxValue.
			DateTime tempHighestDirtyTime = previousSlot >= 0 ? dutySegments.Values [previousSlot].Start : DateTime.MinValue;

			if (tempHighestDirtyTime < LowestDirtyTime) {
				LowestDirtyTime = tempHighestDirtyTime;
			}
			var followingSlot = slot + 1;
			tempHighestDirtyTime = followingSlot < dutySegments.Count ? dutySegments.Values [followingSlot].Finish : DateTime.MaxValue;
			if (tempHighestDirtyTime > HighestDirtyTime) {
				HighestDirtyTime = tempHighestDirtyTime;
			}
			// Rebuilding from the previous slot lets a new segment that matches its predecessor
			// merge into it. Upserting the following moment can add a slot, so the range grows by
			// one.
			var finishSlot = slot + 1;
			if (followingMomentToPreserve != null) {
				Upsert (followingMomentToPreserve);
				finishSlot++;
			}
			RebuildSegments (slot - 1, finishSlot);
		}

		private void CalculateSegmentLengths(int startSlot, int endSlot)
		{
			for (var slot = startSlot; slot <= endSlot; slot++)
			{
				// The last segment runs to DisplayEnd, the others to the next segment's start.
				dutySegments.Values [slot].Finish = slot == dutySegments.Count - 1 ? DisplayEnd : dutySegments.Values [slot + 1].Start;
			}
		}

		private void RemoveUnneededDutySegments(int startSlot, ref int endSlot)
		{
			// startSlot is never compared with its predecessor, so it goes only when flagged. Each
			// removal shortens endSlot, and the next segment is compared with the survivor:
			// statuses 1,1,-1,2 become 1,2.
			for (var slot = startSlot; slot <= endSlot; ) {
				var isDeletedSegment = dutySegments.Values [slot].DutyStatus == DELETED_FLAG;
				var isDuplicateSegment = slot > startSlot && dutySegments.Values [slot-1].DutyStatus == dutySegments.Values[slot].DutyStatus;
				if (isDeletedSegment || isDuplicateSegment) {
					dutySegments.RemoveAt (slot);
					endSlot--;
				} else {
					slot++;
				}
			}
		}

		private void ForceSlotsInRange(ref int startSlot, ref int finishSlot)
		{
			// Set passes slot-1, which is -1 at the first segment, and a finish that may pass the
			// last slot. On an empty list finishSlot ends at -1 and nothing runs.
			if (startSlot < 0) {
				startSlot = 0;
			}
			if (finishSlot > dutySegments.Count - 1) {
				finishSlot = dutySegments.Count - 1;
			}
		}

		private void RebuildSegments(int startSlot, int finishSlot)
		{
			ForceSlotsInRange (ref startSlot, ref finishSlot);
			// Removal comes first, so finishes are computed from the surviving neighbours.
			RemoveUnneededDutySegments (startSlot, ref finishSlot);
			CalculateSegmentLengths (startSlot, finishSlot);
		}

		/// <summary>
		/// Delete the specified timestamp.
		/// </summary>
		/// <remarks>When deleting a specific duty setting, we need to assign that time a flag 
		/// which allows us to identify which one we deleted. Since this make the dutySegments
		/// smaller, we must recalculate this by setting the duty setting after it since that's the
		/// only way we can properly identify the original dutySegments containing the deleted time.</remarks>
		public void Delete(DateTime timestamp, DutyMoment nextDutyMoment)
		{
			// A segment already at timestamp gets the flag; otherwise a flagged one is inserted.
			// Either way the rebuild removes it, and the next moment is upserted again within the
			// same range.
			var obsoleteDutyMoment = new DutyMoment (timestamp, DELETED_FLAG);
			Set (obsoleteDutyMoment, nextDutyMoment);
		}

		public int DutySegmentContainingTime(DateTime timestamp)
		{
			int start = 0;
			int end = dutySegments.Count - 1;

			// Binary search on half-open [Start, Finish), which needs finishes to be up to date.
			// Returns -1 before the first start or at or after the last finish.
			while (start <= end)
			{
				int mid = (start + end) / 2;
				if (timestamp >= dutySegments.Values [mid].Start && timestamp < dutySegments.Values [mid].Finish)
				{
					return mid;
				}
				else if (timestamp < dutySegments.Values [mid].Start)
				{
					end = mid - 1;
				}
				else
				{
					start = mid + 1;
				}
			}

			// Did not find this particular period
			return -1;
		}

		public bool Encompasses(DutySegment ds)
		{
			var returnValue = false;
			var indexOfContainingDS = DutySegmentContainingTime (ds.Start);
			if (indexOfContainingDS >= 0) {
				var containingDS = Segment (indexOfContainingDS);
				// True only when the segment holding ds.Start has the same status and lasts at
				// least until ds.Finish.
				returnValue = (containingDS.DutyStatus == ds.DutyStatus && containingDS.Finish >= ds.Finish);
			}
			return returnValue;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the new segment should be considered displayable.
		/// This can always be changed on demand, regardless of when the segment was added. Therefore
		/// all visibility can be set at once after fetching all duty segments.
		/// </summary>
		/// <value><c>true</c> if default visibility; otherwise, <c>false</c>.</value>
		public bool DefaultVisibility {get;set;}

		public bool HasDirtyTimes
		{
			get{ return LowestDirtyTime < HighestDirtyTime;}
		}

		public List<DutySegment> GetSegmentsWithinRange(DateTime start, DateTime finish)
		{
			List<DutySegment> returnList = new List<DutySegment> ();
			if (dutySegments.Count == 0) {
				return returnList;
			}
			// A finish equal to the first start passes this check and still returns empty, since
			// the loop needs Start < finish.
			bool isOutsideLowerBound = finish < Segment (0).Start;
			bool isOutsideUpperBound = start >= Segment (SegmentCount () - 1).Finish;
			if (isOutsideLowerBound || isOutsideUpperBound) {
				return returnList;
			}
			var firstSlot = DutySegmentContainingTime (start);
			// A start before the first segment gives -1, so the search begins at the first
			// segment.
			if (firstSlot < 0) {
				firstSlot = 0;
			}
			// A segment is included if it starts before finish, even when it runs past it.
			for (var slot = firstSlot; slot < dutySegments.Count && Segment (slot).Start < finish; slot++) {
				returnList.Add (Segment (slot));
			}
			return returnList;
		}

		public List<DutySegment> GetDirtySegments()
		{
			// Before any Set the range is MaxValue..MinValue; a start of MaxValue fails the upper
			// bound check, so the result is empty.
			return GetSegmentsWithinRange (LowestDirtyTime, HighestDirtyTime);
		}
	}
}
