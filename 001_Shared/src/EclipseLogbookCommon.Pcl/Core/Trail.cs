/*
 * Keeps breadcrumbs in time order, each key holding a group whose first item is the timestamped
 * crumb, followed by any untimestamped crumbs added after it. Add also gives each crumb a running
 * GPS odometer. GetBreadcrumb either finds or interpolates a crumb for any time and sets a cursor
 * that GetNextBreadcrumb then advances; DistanceBetween depends on this pairing.
 */
using System;
using Eclipse.Logbook.Types;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Core
{
	public class Trail : IFluxCollection, IDisposable
	{
		/// <summary>
		/// Every group starts with exactly one timestamped head; soft crumbs follow it.
		/// </summary>
		private EsSortedList<DateTime, List<Breadcrumb>> list = new EsSortedList<DateTime, List<Breadcrumb>>();

		/// <summary>
		/// Previous crumb in insertion order, the base for the running GPS odometer.
		/// </summary>
		private Breadcrumb lastBreadcrumb;

		public void Add(Breadcrumb bc)
		{
			if (!bc.HasTimestamp) {
				// DaySegment at the first breadcrumb and any time it changes can include a nonmoving breadcrumb
				// missing a timestamp. These are tacked on to the current breadcrumb
				if (breadcrumbsAtTimestamp == null) {
					throw new ArgumentException ("A soft breadcrumb (no timestamp) can only be added after a timestamped breadcrumb.");
				}
				breadcrumbsAtTimestamp.Add (bc);
			} else {
				// only breadcrumbs without timestamps should be appended to the current breadcrumb.
				breadcrumbsAtTimestamp = new List<Breadcrumb> ();
				breadcrumbsAtTimestamp.Add (bc);
				// Becomes the open group, so later soft crumbs are added here.
				list [bc.TimestampUtc.Value] = breadcrumbsAtTimestamp;
			}
			if (lastBreadcrumb == null) {
				bc.GpsOdometer = 0;
			} else {
				bc.GpsOdometer = lastBreadcrumb.GpsOdometer;
				// A leg counts only when the previous crumb was moving: previous odometer 10 and a
				// 0.5 haversine leg give 10.5, or 10 if the previous crumb was stopped.
				if (lastBreadcrumb.IsMoving) {
					bc.GpsOdometer += GpsDistance.HaversineDistance (bc.Latitude, bc.Longitude, lastBreadcrumb.Latitude, lastBreadcrumb.Longitude);
				}
			}
			lastBreadcrumb = bc;
		}

		public List<Breadcrumb> GetBreadcrumbsByType(string breadcrumbType)
		{
			List<Breadcrumb> returnedBreadcrumbs = new List<Breadcrumb> ();
			// Iterates over a copy of the keys.
			var originalList = new List<DateTime> (list.Keys);
			foreach (var timestamp in originalList) {
				foreach (var bcrumb in list[timestamp]) {
					// The type match ignores case.
					if (bcrumb.Type.ToUpper() == breadcrumbType.ToUpper ()) {
						returnedBreadcrumbs.Add (bcrumb);
					}
				}
			}
			return returnedBreadcrumbs;
		}
		private Breadcrumb cloneWithForcedTimestamp(Breadcrumb bc, DateTime forcedTimestamp)
		{
			return new Breadcrumb {
				GpsOdometer = bc.GpsOdometer,
				IsMoving = bc.IsMoving,
				Latitude = bc.Latitude,
				Longitude = bc.Longitude,
				Odometer = bc.Odometer,
				Truck = bc.Truck,
				TimestampUtc = forcedTimestamp,
				TruckOdometer = bc.TruckOdometer
			};
		}

		public Breadcrumb GetOnOrBefore(DateTime timestamp)
		{
			// Returns the group's head without interpolating and leaves the cursor untouched.
			int indexFirstOccurance = list.IndexFirstOnOrBefore (timestamp);
			if (indexFirstOccurance < 0) {
				return null;
			}
			return list.Values [indexFirstOccurance].First();
		}

		public Breadcrumb GetBreadcrumb(DateTime timestamp)
		{
			var indexFirstOccurance = list.IndexFirstOnOrBefore (timestamp);
			// The cursor is set before the checks, so a timestamp before the first crumb (index
			// -1) leaves GetNextBreadcrumb starting at slot 0.
			nextBreadcrumbSlot = indexFirstOccurance + 1;

			// Timestamp is too small to find
			if (indexFirstOccurance < 0) {
				return null;
			}

			// Timestamp is too large to find
			if (indexFirstOccurance >= list.Count - 1) {
				// This should technically return the last breadcrumb's location but a 
				// timestamp it wasn't recorded at. We should never see this code.
				return cloneWithForcedTimestamp(list.Values [list.Count - 1].First(), timestamp);
			}

			// An exact match returns the stored head itself, not a copy.
			if (list.Values [indexFirstOccurance].First ().TimestampUtc == timestamp) {
				return list.Values [indexFirstOccurance].First ();
			}
			List<Breadcrumb> priorBreadcrumbAndChildren = list.Values [indexFirstOccurance];
			Breadcrumb nextBreadcrumb = list.Values [indexFirstOccurance + 1].First ();

			// Interpolate
			return getInterpolatedBreadcrumb (priorBreadcrumbAndChildren, timestamp, nextBreadcrumb);
		}

		/// <summary>
		/// Sums truck and GPS odometer change over each moving stretch between start and finish. A
		/// stretch runs from the first moving crumb to the next stopped one: moving at odometer 100
		/// and stopped at 120 adds 20. A stretch still open at finish is closed at a crumb found or
		/// interpolated at finish.
		/// </summary>
		public Distance DistanceBetween(DateTime start, DateTime finish)
		{
			Distance returnValue = new Distance ();
			// The starting crumb may itself be interpolated.
			var current = GetBreadcrumb(start);
			if (current == null) {
				return returnValue;
			}
			var startMovement = current;
			var inMovement = startMovement.IsMoving;
			while (current != null && current.TimestampUtc < finish)
			{
				if (!inMovement && current.IsMoving) {
					startMovement = current;
					inMovement = true;
				}
				if (inMovement && !current.IsMoving) {
					returnValue.OdometerMiles += current.TruckOdometer - startMovement.TruckOdometer;
					returnValue.GpsMiles += current.GpsOdometer - startMovement.GpsOdometer;
					inMovement = false;
				}
				// Yields only group heads, so soft crumbs are skipped in this walk.
				current = GetNextBreadcrumb ();
			}
			if (inMovement)
			{
				// A crumb exactly at finish is used as is; otherwise the end is looked up at
				// finish.
				if (current == null || current.TimestampUtc > finish)
				{
					current = GetBreadcrumb (finish);
				}
				returnValue.OdometerMiles += current.TruckOdometer - startMovement.TruckOdometer;
				returnValue.GpsMiles += current.GpsOdometer - startMovement.GpsOdometer;
			}
			return returnValue;
		}

		/// <summary>
		/// A stopped prior head is returned in place with its values. Otherwise the truck odometer
		/// is interpolated linearly in time: prior 10:00 at 100, next 10:10 at 110 and midpoint
		/// 10:04 give 104. Position and GPS odometer are then interpolated by odometer between the
		/// pair of crumbs in the group that brackets 104, or between the group's last crumb and the
		/// next head.
		/// </summary>
		private Breadcrumb getInterpolatedBreadcrumb(List<Breadcrumb> priorBreadcrumbAndChildren, DateTime midpointTimestamp, Breadcrumb nextBreadcrumb)
		{
			Breadcrumb returnValue = new Breadcrumb { TimestampUtc = midpointTimestamp };
			if (priorBreadcrumbAndChildren.Count > 0 && !priorBreadcrumbAndChildren [0].IsMoving) {
				returnValue.Latitude = priorBreadcrumbAndChildren [0].Latitude;
				returnValue.Longitude = priorBreadcrumbAndChildren [0].Longitude;
				returnValue.TruckOdometer = priorBreadcrumbAndChildren [0].TruckOdometer;
				returnValue.IsMoving = false;
				returnValue.GpsOdometer = priorBreadcrumbAndChildren [0].GpsOdometer;
				returnValue.VehicleHours = priorBreadcrumbAndChildren [0].VehicleHours;
				return returnValue;
			}
			// Keys are distinct and sorted, so the next head is later and totalTime is not zero.
			TimeSpan totalTime = nextBreadcrumb.TimestampUtc.Value.Subtract (priorBreadcrumbAndChildren [0].TimestampUtc.Value);
			TimeSpan elapsedTime = midpointTimestamp.Subtract (priorBreadcrumbAndChildren [0].TimestampUtc.Value);
			var percentTime = elapsedTime.TotalSeconds / totalTime.TotalSeconds;
			returnValue.TruckOdometer = priorBreadcrumbAndChildren [0].TruckOdometer + (nextBreadcrumb.TruckOdometer - priorBreadcrumbAndChildren [0].TruckOdometer) * percentTime;
			if (priorBreadcrumbAndChildren [0].IsMoving) {
				returnValue.VehicleHours = priorBreadcrumbAndChildren [0].VehicleHours + elapsedTime;
			} else {
				returnValue.VehicleHours = priorBreadcrumbAndChildren [0].VehicleHours;
			}

			// This is the same as the above, but compensating for getting a list of breadcrumbs.
			Breadcrumb startBreadcrumb = null;
			Breadcrumb finishBreadcrumb = null;
			if (priorBreadcrumbAndChildren.Count == 1) {
				startBreadcrumb = priorBreadcrumbAndChildren [0];
				finishBreadcrumb = nextBreadcrumb;
			}
			// When several pairs bracket the odometer value, the last one wins.
			for (int slot = 0; slot < priorBreadcrumbAndChildren.Count - 1; slot++) {
				if (returnValue.TruckOdometer >= priorBreadcrumbAndChildren [slot].TruckOdometer && returnValue.TruckOdometer < priorBreadcrumbAndChildren [slot + 1].TruckOdometer) {
					startBreadcrumb = priorBreadcrumbAndChildren [slot];
					finishBreadcrumb = priorBreadcrumbAndChildren [slot + 1];
				}
			}
			if(startBreadcrumb == null) {
				startBreadcrumb = priorBreadcrumbAndChildren [priorBreadcrumbAndChildren.Count - 1];
				finishBreadcrumb = nextBreadcrumb;
			}
			double odometerDelta = finishBreadcrumb.TruckOdometer - startBreadcrumb.TruckOdometer;
			double odometerDeltaToMidpoint = returnValue.TruckOdometer - startBreadcrumb.TruckOdometer;
			double percentAlongBreadcrumbTrail = 1;
			// An odometer change under 0.001 uses percent 1, which puts the crumb at the finish
			// crumb's position.
			if (Math.Abs (odometerDelta - 0) > 1/1000f) {
				percentAlongBreadcrumbTrail = odometerDeltaToMidpoint / odometerDelta;
			}

			returnValue.Latitude = startBreadcrumb.Latitude + (finishBreadcrumb.Latitude - startBreadcrumb.Latitude) * percentAlongBreadcrumbTrail;
			returnValue.Longitude = startBreadcrumb.Longitude + (finishBreadcrumb.Longitude - startBreadcrumb.Longitude) * percentAlongBreadcrumbTrail;
			returnValue.GpsOdometer = startBreadcrumb.GpsOdometer + (finishBreadcrumb.GpsOdometer - startBreadcrumb.GpsOdometer) * percentAlongBreadcrumbTrail;
			returnValue.IsMoving = startBreadcrumb.IsMoving;
			return returnValue;
		}

		private Breadcrumb GetNextBreadcrumb()
		{
			// Continues from the slot set by GetBreadcrumb and returns null once past the end.
			if (nextBreadcrumbSlot >= list.Count) {
				return null;
			}
			var returnValue = list.Values [nextBreadcrumbSlot] [0];
			nextBreadcrumbSlot++;
			return returnValue;
		}

		public DateTime FirstTimestamp ()
		{
			// LINQ First, and Last below, throw on an empty trail.
			return list.First ().Key;
		}

		public DateTime LastTimestamp ()
		{
			return list.Last ().Key;
		}

		public int Count
		{
			get{ return list.Count;}
		}

		private int nextBreadcrumbSlot;
		private List<Breadcrumb> breadcrumbsAtTimestamp;

		#region IDisposable implementation

		public void Dispose ()
		{
			list.Clear ();
			// The trail cannot be used after Dispose.
			list = null;
			if (breadcrumbsAtTimestamp != null) {
				breadcrumbsAtTimestamp.Clear ();
			}
			breadcrumbsAtTimestamp = null;
			lastBreadcrumb = null;
		}

		#endregion

		/// <summary>
		/// Returns all breadcrumbs
		/// </summary>
		/// <returns>All breadcrumbs.</returns>
		public List<Breadcrumb> ToList()
		{
			// Shadows the field; the order is by timestamp, with soft crumbs after their head.
			List<Breadcrumb> list = new List<Breadcrumb>();
            for (var x=0; x < this.list.Count; x++)
            {
                list.AddRange(this.list.Values[x]);
            }
			return list;
		}

		#region IFluxCollection implementation

		public int DriverId {get; set;}

		public string TractorNumber {get; set;}

		public bool IsLoading {get; set;}

		public Eclipse.Logbook.Types.FluxOwnerType OwnerType {get; set;}

		public void Add (object item)
		{
			// Throws InvalidCastException for anything but a Breadcrumb.
			this.Add ((Breadcrumb)item);
		}

		public void AddRange (System.Collections.IList items)
		{
			foreach (var item in items) {
				this.Add (item);
			}
		}

		public void Clear ()
		{
			// lastBreadcrumb and the open group are kept, so the next Add continues the GPS
			// odometer from before the clear.
			list.Clear ();
		}

		public bool ShouldClearOnNoTractor ()
		{
			return false;
		}

		public string Last ()
		{
			return "";
		}

		public System.Collections.IList AllRecords (Type objectType)
		{
			return this.ToList ();
		}

		public System.Collections.IList CommittedOnOrAfter (Type objectType, DateTime latestCommitted)
		{
			List<Breadcrumb> returnedBreadcrumbs = new List<Breadcrumb> ();
			// A result of -1 from IndexFirstOnOrAfter returns the whole trail.
			int indexFirstOccurance = list.IndexFirstOnOrAfter (latestCommitted);
			if (indexFirstOccurance == -1) {
				indexFirstOccurance = 0;
			}
			for (int slot = indexFirstOccurance; slot < list.Count; slot++) {
				returnedBreadcrumbs.AddRange (list.Values [slot]);
			}
			return returnedBreadcrumbs;
		}

		public void LimitByTimestampRange (Type objectType, DateTime startingAt, DateTime endingBefore)
		{
			// Keeps heads from startingAt through endingBefore, both ends included; the slot
			// advances only when nothing was removed, because RemoveAt shifts later groups down.
			for (int slot = 0; slot < list.Count; ) {
				Breadcrumb bc = list.Values [slot] [0];
				if (bc.HasTimestamp &&
					(bc.TimestampUtc < startingAt || bc.TimestampUtc > endingBefore)) {
					list.RemoveAt (slot);
				} else {
					slot++;
				}
			}
		}

		#endregion
	}
}
