/*
 * Base for timelines that receive the earliest and latest reported timestamps through Update.
 */
namespace PrireTo.Audit {
	/// <summary>
	///	abstract <br />
	///	</summary>
	internal abstract class TTimelineObserver : TTimeline {
		internal abstract void Update(int earliest, int latest);

		protected internal TTimelineObserver()
		{
		}
	}
}
