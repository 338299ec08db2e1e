/*
 * Base for cached timelines that accept observers through Attach; each subclass keeps its own
 * observer list.
 */
namespace PrireTo.Audit {
	/// <summary>
	///	abstract <br />
	///	</summary>
	internal abstract class TTimelineSubject : TCachedTimeline {
		public abstract void Attach(TTimelineObserver observer);

		protected internal TTimelineSubject()
		{
		}
	}
}
