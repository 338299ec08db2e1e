/*
 * Stores duty-status moments, each with a status number and a driving flag, and tells attached
 * observers when the stored span grows. AddGrid loads one period from a string of single-digit
 * statuses in 900-second steps, and AddMoment replaces one timestamp. Both clear FNotifyOfChanges
 * while editing, then set it back and call Notify once. Reads go through the base class's cursor
 * slot and return 0 or false when that slot is outside the list.
 */
using System;
using System.Linq;

namespace PrireTo.Audit
{
	/// <summary>Summary description for TDutyTimeline</summary>
	internal class TDutyTimeline : TTimelineSubject, IDisposable
	{
		private TObjectList ObserverList;
		protected int FEarliestNotifiedBoundary;
		protected int FLatestNotifiedBoundary;
		protected bool disposed;


		protected TDutyMoment CurMoment()
		{
			return (TDutyMoment)(FMomentList[FCurMomentSlot]);
		}

		
		protected virtual int GetDutyStatus()
		{
			if (FCurMomentSlot >= 0 && FCurMomentSlot < FMomentList.Count) return CurMoment().DutyStatus;
			else return 0;
		}

		

		protected bool GetHasSomeDriving()
		{
			if (FCurMomentSlot >= 0 && FCurMomentSlot < FMomentList.Count) return CurMoment().HasSomeDriving;
			else return false;
		}

		

		protected override TMoment NewMoment()
		{
			return new TDutyMoment();
		}

		

		protected void Notify()
		{
			// Reads the public boundary properties, which return the same F fields written below.
			if (((TMoment)(FMomentList[0])).Timestamp < EarliestNotifiedBoundary || ((TMoment)(FMomentList[Count() - 1])).Timestamp > LatestNotifiedBoundary)
			{
				FEarliestNotifiedBoundary = ((TMoment)(FMomentList[0])).Timestamp;
				FLatestNotifiedBoundary = ((TMoment)(FMomentList[Count() - 1])).Timestamp;
				for(int i = 0; i <= ObserverList.Count - 1; i++)
				{
					
					((TTimelineObserver)(ObserverList[i])).Update(FEarliestNotifiedBoundary, FLatestNotifiedBoundary);
				}
			}
		}


		protected void QuickAdd(int aTimestamp, int aDutyStatus, bool aHasSomeDriving)
		{
			TDutyMoment tempMoment = new TDutyMoment();
			tempMoment.Timestamp = aTimestamp;
			tempMoment.DutyStatus = aDutyStatus;
			tempMoment.HasSomeDriving = aHasSomeDriving;
			// Timestamps at or past the latest cached timestamp are appended with Add; earlier
			// ones go through Insert instead.
			if (aTimestamp >= FLatestCachedTimestamp) Add(tempMoment);
			else Insert(tempMoment);
			NotifyDataAdded(aTimestamp, aDutyStatus.ToString());
		}

		

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (!disposed)
			{
				// If disposing equals true, dispose all managed
				// and unmanaged resources.
				if (disposing)
				{
					// Dispose managed resources.
					ObserverList.Dispose();
				}
			}
		}

		

		public TDutyTimeline():base()
		{
			disposed = false;
			ObserverList = new TObjectList();
			ObserverList.OwnsObjects = false;
		}


		public override void Clear()
		{
			base.Clear();
			// An inverted range makes the next Notify report to observers whatever span the list
			// has.
			FEarliestNotifiedBoundary = Int32.MaxValue;
			FLatestNotifiedBoundary = Int32.MinValue;
		}


		public void AddGrid(int logDate, string gridString)
		{
			int i, timestamp, endOfSecDay, originalTimestamp;
			string chordStr;

			FNotifyOfChanges = false;

			// Saves the cursor position, because the end-of-period check below moves it; it is
			// restored before returning.
			originalTimestamp = Timestamp; // for pointer movement

			// Remove legacy entries for this period
			timestamp = logDate;
			// The period is logDate up to but not including endOfSecDay. Old moments in it are
			// deleted only when either end is already in the cache.
			endOfSecDay = logDate + TAuditGlobal.cDate;
			if (TimestampInCache(timestamp) || TimestampInCache(endOfSecDay - 1))
			{
				DeleteRange(timestamp, endOfSecDay - 1);
			}

			// Add entries
			chordStr = "*NONE*";
			// Each character is one 900-second slot, and a moment is added only where the
			// character changes. For example, "0011" with logDate 0 gives status 0 at 0 and status
			// 1 at 1800. A null grid adds nothing.
			for (i = 1; i <= (gridString?.Length ?? 0); i++)
			{
				if (chordStr!=gridString.Substring(i - 1, 1))
				{
					chordStr = gridString.Substring(i - 1, 1);
					// Int32.Parse throws here if a grid character is not a digit.
					QuickAdd(timestamp + (i - 1) * 900, Int32.Parse(chordStr), false);
				}
			}

			// Make timeline terminate with "off duty"
			MoveOnOrAfter(endOfSecDay);
			// If no moment sits exactly at the period's end, an off-duty status 0 is added there
			// so the period closes.
			if (Timestamp!=endOfSecDay) QuickAdd(endOfSecDay, 0, false);

			// Restore pointer
			MoveOnOrAfter(originalTimestamp);

			// Marks the whole period as cached, even when the grid was shorter than the period.
			UpdateCacheBoundaries(timestamp, endOfSecDay);

			FNotifyOfChanges = true;
			Notify();
		}


		public void AddMoment(int aTimestamp, int aDutyStatus, bool aHasSomeDriving)
		{
			// Any moment already at this timestamp is removed first, so a status of -1 deletes
			// without adding a replacement.
			FNotifyOfChanges = false;
			
			// Make room in the cache

			if (TimestampInCache(aTimestamp)) DeleteRange(aTimestamp, aTimestamp);

			// Add it

			if (aDutyStatus != -1) QuickAdd(aTimestamp, aDutyStatus, aHasSomeDriving);

			UpdateCacheBoundaries(aTimestamp);

			FNotifyOfChanges = true;
			Notify();
		}


		public void AddMoment(int aTimestamp, int aDutyStatus)
		{
			AddMoment(aTimestamp, aDutyStatus, false);
		}

		

		public override void LoadTimelineFromFile(string Filename)
		{
			base.LoadTimelineFromFile(Filename);
			// Notifies after loading, so observers see the span read from the file.
			Notify();
		}

		

		public override void Attach(TTimelineObserver observer)
		{
			ObserverList.Add(observer);
		}


		public void CopyFrom(TDutyTimeline original)
		{
			// Builds new moment objects field by field, so this timeline shares no moments with
			// original; Clear runs first so old moments do not mix in.
			Clear();
			for(int i = 0; i <= original.Count() - 1; i++)
			{
				TDutyMoment newMoment = new TDutyMoment();
				newMoment.Timestamp = ((TDutyMoment)(original.Moments[i])).Timestamp;
				newMoment.DutyStatus = ((TDutyMoment)(original.Moments[i])).DutyStatus;
				newMoment.HasSomeDriving = ((TDutyMoment)(original.Moments[i])).HasSomeDriving;
				Insert(newMoment);
			}
		}


		public int DutyStatus
		{
			get {
				return GetDutyStatus();
			}
		}


		public int EarliestNotifiedBoundary
		{
			get {
				return FEarliestNotifiedBoundary;
			}
		}


		///	<summary>
		///	
		///	<para>
		///	Get accessor for TDutyTimeline.LatestNotifiedBoundary</para>
		/// </summary>
		/// <returns> integer</returns>
		public int LatestNotifiedBoundary
		{
			get {
				return FLatestNotifiedBoundary;
			}
		}


		///	<summary>
		///	
		///	<para>
		///	Get accessor for TDutyTimeline.HasSomeDriving</para>
		/// </summary>
		/// <returns> boolean</returns>
		public bool HasSomeDriving
		{
			get {
				return GetHasSomeDriving();
			}
		}
	}
}
