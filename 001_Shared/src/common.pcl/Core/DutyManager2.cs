/*
 * Turns moving segments into pairs of duty moments: code 3 at a segment's start and code 4 at its
 * finish. Segments whose MaxAirDistanceFromStart stays below MicroDrivingRadius are skipped, and a
 * segment that starts within NonMovingTimeForNewDrivingSegment of the last moment extends that
 * moment instead of opening a new pair.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Core
{
    public class DutyManager2
	{
		public List<DutyMoment> DutyMoments;

		public DutyManager2 ()
		{
			DutyMoments = new List<DutyMoment> ();
			NonMovingTimeForNewDrivingSegment = new TimeSpan (0);
		}

		public double MicroDrivingRadius { get; set; }

		public TimeSpan NonMovingTimeForNewDrivingSegment { get; set; }

		public void ConvertMovingSegmentsToDutyChanges (List<MovingSegment2> movingSegments)
		{
			foreach (var movingSegment in movingSegments)
			{
				if (movingSegment.MaxAirDistanceFromStart < MicroDrivingRadius)
					continue;
				// With the default zero gap, a segment starting exactly at the last moment's time
				// is merged, while one starting a minute later opens a new pair.
				if (DutyMoments.Count == 0 || DutyMoments [DutyMoments.Count - 1].TimestampUtc.Add (NonMovingTimeForNewDrivingSegment) < movingSegment.StartUtc)
				{
					DutyMoments.Add (new DutyMoment (movingSegment.StartUtc, 3));
					DutyMoments.Add (new DutyMoment (movingSegment.FinishUtc, 4));
				} else
				{
					DutyMoments [DutyMoments.Count - 1].TimestampUtc = movingSegment.FinishUtc;
				}
			}
		}
	}
}
