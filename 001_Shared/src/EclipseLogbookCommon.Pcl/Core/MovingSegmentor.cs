/*
 * Groups a stream of moving or stopped samples into movement segments, one minute at a time. Each
 * Update rounds its timestamp down to the minute. A stopped-to-moving change opens a new
 * MovingSegment, unless movement resumes right after the last moving minute. Each moving sample
 * extends the current segment's finish, and a moving-to-stopped change closes it at the minute
 * before. The Finish*, OdometerDistance and Suppress members act on the current segment, which is
 * null until the first segment opens.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Core
{
	public class MovingSegmentor
	{
		private DateTime firstMinuteWithMovement;
		public DateTime FirstMinuteWithMovement
		{
			get{ return firstMinuteWithMovement;}
			// Setting this replaces the current segment and appends it to MovingSegments, so
			// StoreStartingDetails sets it before writing the start location.
			private set{ 
				firstMinuteWithMovement = value;
				currentSegment = new MovingSegment ();
				currentSegment.FirstMinuteWithMovement = firstMinuteWithMovement;
				MovingSegments.Add (currentSegment);
			}
		}

		private DateTime lastMinuteWithMovement;
		public DateTime LastMinuteWithMovement
		{
			get{ return lastMinuteWithMovement;}
			// Writes through to the current segment, so a segment must already be open.
			private set{ 
				lastMinuteWithMovement = value;
				currentSegment.LastMinuteWithMovement = lastMinuteWithMovement;
			}
		}

		public double PreviousStopLatitude(DateTime timestamp)
		{
			// Starts at Count-2 to skip the current segment and returns the finish of the latest
			// earlier unsuppressed segment that began before timestamp. Otherwise it falls back to
			// the first segment's start, or 0 with no segments.
			for (var x = MovingSegments.Count-2; x >= 0; x--) {
				if (MovingSegments [x].FirstMinuteWithMovement < timestamp && !MovingSegments [x].Suppress) {
					return MovingSegments [x].FinishLatitude;
				}
			}
			if (MovingSegments.Count > 0) {
				return MovingSegments [0].StartLatitude;
			}
			return 0;
		}

		public double PreviousStopLongitude(DateTime timestamp)
		{
			for (var x = MovingSegments.Count-2; x >= 0; x--) {
				if (MovingSegments [x].FirstMinuteWithMovement < timestamp && !MovingSegments [x].Suppress) {
					return MovingSegments [x].FinishLongitude;
				}
			}
			if (MovingSegments.Count > 0) {
				return MovingSegments [0].StartLongitude;
			}
			return 0;
		}

		/// <summary>
		/// Unlike the stop lookups, suppressed segments count here, and "" is returned when no
		/// segment started before timestamp.
		/// </summary>
		public string PreviousDriverId(DateTime timestamp)
		{
			for (var x = MovingSegments.Count-2; x >= 0; x--) {
				if (MovingSegments [x].Start < timestamp) {
					return MovingSegments [x].DriverId;
				}
			}
			if (MovingSegments.Count > 0) {
				if (MovingSegments [0].Start < timestamp) {
					return MovingSegments[0].DriverId;
				}
			}
			return "";
		}

		/// <summary>
		/// State of the previous sample, used to detect transitions between calls.
		/// </summary>
		private bool lastPointWasMoving;

		public List<MovingSegment> MovingSegments;

		public MovingSegmentor ()
		{
			MovingSegments = new List<MovingSegment> ();
		}

		private MovingSegment currentSegment;

		public void Update(DateTime timestamp, bool thisPointIsMoving)
		{
			Update (timestamp, thisPointIsMoving, 0,0,0);
		}

		private void StoreStartingDetails(string driverId, DateTime timestamp, double latitude, double longitude, double odometer)
		{
			FirstMinuteWithMovement = timestamp;
			currentSegment.StartLocation (latitude, longitude, odometer);
			currentSegment.DriverId = driverId;
		}

		private void StoreEndingDetails(DateTime timestamp, double latitude, double longitude, double odometer)
		{
			// Only moves the last moving minute forward, so a late, earlier sample cannot shorten
			// the segment; its location still becomes the finish.
			if (timestamp > LastMinuteWithMovement) {
				LastMinuteWithMovement = timestamp;
			}
			currentSegment.FinishLocation (latitude, longitude, odometer);
		}

		public double FinishLatitude
		{
			get{ return currentSegment.FinishLatitude;}
		}

		public double FinishLongitude
		{
			get{ return currentSegment.FinishLongitude;}
		}

		public double FinishOdometer
		{
			get{ return currentSegment.FinishOdometer;}
		}


		/// <summary>
		/// Update the specified timestamp, thisPointIsMoving, latitude, longitude and odometer.
		/// </summary>
		public void Update(string driverId, DateTime timestamp, bool thisPointIsMoving, double latitude, double longitude, double odometer)
		{
			// For example, 10:07:42 becomes 10:07:00.
			timestamp = TimeSlice.StartOfTimeSliceForTimestamp (new TimeSpan (0, 1, 0), timestamp);
			if (thisPointIsMoving) {
				if (!lastPointWasMoving) {
					// When moving starts in the same minute we stop, these should be 
					// ignored.
					if (timestamp > LastMinuteWithMovement.AddMinutes(1))
					{
						// Example: if the last moving minute is 10:05, movement at 10:06 continues
						// the old segment (10:06 is not after 10:06), while movement at 10:07
						// opens a new one.
						StoreStartingDetails(driverId,timestamp,latitude,longitude,odometer);
					}
				}
				StoreEndingDetails (timestamp,latitude,longitude,odometer);
			}
			if (!thisPointIsMoving && lastPointWasMoving) {
				// The stopped sample's own minute is not counted as moving: a stop at 10:20 makes
				// 10:19 the last moving minute.
				if (timestamp.AddMinutes(-1) > LastMinuteWithMovement)
				{
					LastMinuteWithMovement = timestamp.AddMinutes (-1);
				}
				// Records where the vehicle stopped as the segment's finish location.
				StoreEndingDetails (timestamp.AddMinutes (-1),latitude,longitude,odometer);
			}
			lastPointWasMoving = thisPointIsMoving;
		}

		public void Update(DateTime timestamp, bool thisPointIsMoving, double latitude, double longitude, double odometer)
		{
			Update ("", timestamp, thisPointIsMoving, latitude, longitude, odometer);
		}

		public DateTime Start
		{
			get{ return FirstMinuteWithMovement;}
		}

		public DateTime Finish
		{
			// Exclusive end: a last moving minute of 10:19 gives 10:20.
			get{ return LastMinuteWithMovement.AddMinutes (1);}
		}

		public void SuppressCurrentMovingSegment()
		{
			// Suppressed segments are skipped by PreviousStopLatitude and PreviousStopLongitude.
			currentSegment.Suppress = true;
		}

		public double OdometerDistance
		{
			get{ return currentSegment.OdometerDistance;}
		}
	}
}
