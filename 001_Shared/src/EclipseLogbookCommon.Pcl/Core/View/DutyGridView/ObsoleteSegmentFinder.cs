/*
 * Returns each original segment that no current segment of the same status fully contains. Both
 * lists are walked forward in time order, and each original is checked only against the first
 * current segment ending after its start. Example: original Driving 10:00–10:30 inside current
 * Driving 09:50–11:00 is kept out; a different status marks it obsolete.
 */
using System.Collections.Generic;

namespace Eclipse.Logbook.Core.View.DutyGridView
{
	public static class ObsoleteSegmentFinder
	{
		public static List<DutySegment> Compare(List<DutySegment> origSegments, List<DutySegment> curSegments)
		{
			var obsoleteSegments = new List<DutySegment> ();

			// This is a merge routine! It allows us to identify orig possibly in between
			// cur.
			for (int origCounter = 0, curCounter = 0; origCounter < origSegments.Count; origCounter++) {
				while (curCounter < curSegments.Count && curSegments[curCounter].Finish <= origSegments[origCounter].Start) {
					curCounter++;
				}
				if (curCounter < curSegments.Count &&
					origSegments [origCounter].DutyStatus == curSegments [curCounter].DutyStatus &&
					origSegments [origCounter].Start >= curSegments [curCounter].Start && 
					origSegments [origCounter].Finish <= curSegments [curCounter].Finish) {
					continue;
				}
				obsoleteSegments.Add (origSegments [origCounter]);
			}
			return obsoleteSegments;
		}
	}
}
