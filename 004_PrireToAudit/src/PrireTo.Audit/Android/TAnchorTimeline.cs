/*
 * Keeps a cached timeline of moments and sends its earliest and latest timestamps to attached
 * observers each time Insert or Add widens that span. Clear resets the reported span to an empty
 * range, and observers are held without ownership, so Dispose frees only the list.
 */
using System;

namespace PrireTo.Audit {
	///	<summary>
	///	TAnchortimeline<br /> N.B. This timeline is for internal use only. It must not be accessible from anywhere but from a contained view component.
	///	</summary>
	internal class TAnchorTimeline : TTimelineSubject, IDisposable {
		private TObjectList ObserverList;
		protected int EarliestNotifiedBoundary;
		protected int LatestNotifiedBoundary;
		protected bool disposed;

		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (!disposed)
			{
				if (disposing) ObserverList.Dispose();
			}
		}

		protected void Notify()
		{
			// Observers hear only when the first moment is earlier, or the last moment later, than
			// the span last reported, so additions inside that span stay silent.
			if (((TMoment)(FMomentList[0])).Timestamp < EarliestNotifiedBoundary || ((TMoment)(FMomentList[Count() - 1])).Timestamp > LatestNotifiedBoundary)
			{
				EarliestNotifiedBoundary = ((TMoment)(FMomentList[0])).Timestamp;
				LatestNotifiedBoundary = ((TMoment)(FMomentList[Count() - 1])).Timestamp;
				for (int i = 0; i <= ObserverList.Count - 1; i++)
				{
					((TTimelineObserver)(ObserverList[i])).Update(EarliestNotifiedBoundary, LatestNotifiedBoundary);
				}
			}
		}

		public TAnchorTimeline():base()
		{
			disposed = false;
			ObserverList = new TObjectList();
			// The list does not own the observers, so disposing it leaves them alive.
			ObserverList.OwnsObjects = false;
		}

		public override void Insert(TMoment aMoment)
		{
			base.Insert(aMoment);
			Notify();
		}

		public override void Add(TMoment aMoment)
		{
			base.Add(aMoment);
			Notify();
		}

		public override void Clear()
		{
			base.Clear();
			// MaxValue and MinValue form an inverted range, so the next Add or Insert falls
			// outside it and triggers Notify.
			EarliestNotifiedBoundary = Int32.MaxValue;
			LatestNotifiedBoundary = Int32.MinValue;
		}

		public override void Attach(TTimelineObserver observer)
		{
			ObserverList.Add(observer);
		}

		public override void QuickInsert(int ts)
		{
			// Moves the cursor to the first moment at or after ts; if that moment already has
			// timestamp ts, nothing is inserted.
			MoveOnOrAfter(ts);
			if (Timestamp != ts) base.QuickInsert(ts);
		}
	}
	
}
