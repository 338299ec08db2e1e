/*
 * Keeps a running span of day timestamps. ResetRange empties the span by setting its ends to the
 * int extremes, IncludeDayInRange widens it, and AuditAndResetRange audits any non-empty span and
 * then empties it.
 */
namespace PrireTo.Audit
{
	public partial class Auditor {
		private void IncludeDayInRange(int aDay, int cNoLogsOnFileSentinel, ref int FRangeStart, ref int FRangeFinish) {
			if (aDay != cNoLogsOnFileSentinel) {
				if (aDay < FRangeStart)
					FRangeStart = aDay;
				if (aDay > FRangeFinish)
					FRangeFinish = aDay;
			}
		}

		private void ResetRange(ref int FRangeStart, ref int FRangeFinish) {
			FRangeStart = int.MaxValue;
			FRangeFinish = int.MinValue;
		}

		private void AuditAndResetRange(ref int FRangeFinish, ref int FRangeStart) {
			// An empty span still has Finish at int.MinValue, so no audit runs. The finish
			// parameter comes first, and callers pass rangeFinish before rangeStart.
			if (FRangeFinish > int.MinValue)
				DoAuditRange(FRangeStart + FLogData.LogStartTime, FRangeFinish + TAuditGlobal.cDate + FLogData.LogStartTime);

			ResetRange(ref FRangeStart, ref FRangeFinish);
		}
	}
}
