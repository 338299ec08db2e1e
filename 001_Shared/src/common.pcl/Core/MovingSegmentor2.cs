/*
 * Builds minute-aligned moving segments from timestamped moving or still samples passed to
 * AdjustMovingSegments. Each sample covers its whole minute. A sample extends the last segment
 * when the previous sample was moving or the gap since that segment's finish is within
 * MergeThreshold; otherwise it opens a new segment. The position given when a segment is created
 * is the origin for the farthest haversine distance that segment reaches.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Core
{
    public class MovingSegment2
	{
		public DateTime StartUtc { get; set; }

		public DateTime FinishUtc { get; set; }

		public double MaxAirDistanceFromStart { get; set; }
	}

	public class MovingSegmentor2
	{
		public List<MovingSegment2> Segments;

		private bool lastPointWasMoving;
		private double firstLatitude;
		private double firstLongitude;

		public MovingSegmentor2 ()
		{
			Segments = new List<MovingSegment2> ();
		}

		public TimeSpan MergeThreshold{ get; set; }

		private bool SegmentsAreClose (DateTime endOfPrior, DateTime startOfNew)
		{
			var delta = startOfNew.Subtract (endOfPrior);
			return delta <= MergeThreshold;
		}

		/// <summary>
		/// Drops seconds and smaller units, and the result's Kind is Unspecified.
		/// </summary>
		private DateTime truncToMinute (DateTime timestamp)
		{
			return new DateTime (timestamp.Year, timestamp.Month, timestamp.Day, timestamp.Hour, timestamp.Minute, 0);
		}

		public void AdjustMovingSegments (DateTime timestamp, bool currentIsMoving)
		{
			// Passes latitude and longitude 0, so when every call uses this overload the tracked
			// distance stays 0.
			AdjustMovingSegments (timestamp, currentIsMoving, 0, 0);
		}

		private void createMovingSegment (DateTime start, DateTime finish, double latitude, double longitude)
		{
			firstLatitude = latitude;
			firstLongitude = longitude;
			var seg = new MovingSegment2 () {
				StartUtc = start,
				FinishUtc = finish
			};
			Segments.Add(seg);
			seg.MaxAirDistanceFromStart = 0;
		}

		public void AdjustMovingSegments (DateTime timestamp, bool currentIsMoving, double lat, double lon)
		{
			// Consecutive still samples change nothing, but a still sample after a moving one
			// passes, so the minute in which movement stops is included.
			if (!lastPointWasMoving && !currentIsMoving)
				return;
			var truncStart = truncToMinute (timestamp);
			var truncFinish = truncStart.AddMinutes (1);

			if (Segments.Count == 0)
			{
				// The first segment skips the distance check, so its maximum stays 0 until a later
				// sample arrives.
				createMovingSegment (truncStart, truncFinish, lat, lon);
				lastPointWasMoving = currentIsMoving;
				return;
			}

			// With MergeThreshold of 2 minutes and a segment finishing 10:05, a sample at 10:07:30
			// truncates to 10:07, a gap of 2 minutes, and extends the finish to 10:08; a sample at
			// 10:08 opens a new segment.
			if (lastPointWasMoving || SegmentsAreClose (Segments [Segments.Count - 1].FinishUtc, truncStart))
			{
				Segments [Segments.Count - 1].FinishUtc = truncFinish;
			} else
			{
				createMovingSegment (truncStart, truncFinish, lat, lon);
			}

			lastPointWasMoving = currentIsMoving;

			// Runs after extending or creating a segment, so a newly created segment measures 0
			// against its own origin.
			checkMaxDistanceFromStart (lat, lon);
		}

		private void checkMaxDistanceFromStart (double lat, double lon)
		{
			var distance = GpsDistance.HaversineDistance (firstLatitude, firstLongitude, lat, lon);
			if (distance > Segments [Segments.Count - 1].MaxAirDistanceFromStart)
			{
				Segments [Segments.Count - 1].MaxAirDistanceFromStart = distance;
			}
		}
	}
}
