using Eclipse.Logbook.Shared.Validation.Types.Interfaces;
using System;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// Location
	/// </summary>
	public class Breadcrumb : IEldRecord
	{
		/// <summary>
		/// Crumbs count as moving unless IsMoving is cleared.
		/// </summary>
		public Breadcrumb()
		{
			IsMoving = true;
		}

		/// <summary>
		/// The UTC timestamp the crumb was created
		/// </summary>
		public DateTime? TimestampUtc { get; set; }
		/// <summary>
		/// Latitude
		/// </summary>
		public double Latitude { get; set; }

		/// <summary>
		/// Longitud
		/// </summary>
		public double Longitude { get; set; }

		/// <summary>
		/// Odometer of the device collected from the odb-ii device
		/// </summary>
		public double TruckOdometer { get; set; }

		/// <summary>
		/// Odometer of the device from GPS
		/// </summary>
		public double GpsOdometer { get; set; }

		/// <summary>
		/// Is driving happening and is the dashboard showing more then 3000 rotations per minute
		/// Impacts how the driving time estimator waits
		/// </summary>
		public bool IsMoving { get; set; }

		/// <summary>
		/// Total hours the motor has been running for, whether parked or not, if odb-ii
		/// provides that information
		/// </summary>
		public TimeSpan VehicleHours { get; set; }

		/// <summary>
		/// The Id of the vehicle. This
		/// !!! Does NOT reference the tractor number !!!
		/// </summary>
		public string Truck { get; set; }

		/// <summary>
		/// The Global Id of the driving piloting the controls
		/// </summary>
		public int DriverGlobalId { get; set; }

		/// <summary>
		/// Sequence ID for the Breadcrumbs table
		/// </summary>
		public uint SequenceId { get; set; }

		/// <summary>
		/// Always set to "BREADCRUMB"
		/// </summary>
		public string Type { get; set; }

		public bool HasTimestamp
		{
			get
			{
				return TimestampUtc.HasValue;
			}
		}

		/// <summary>
		/// Shortcut to TruckOdometer which fails back to GpsOdometer if true odometer isn't available
		/// </summary>
		public double Odometer
		{
			get
			{
				// A truck reading below 1 is treated as missing and the GPS odometer is used, so a
				// real reading under one unit also falls back.
				if (TruckOdometer < 1)
					return GpsOdometer;
				else
					return TruckOdometer;
			}
			set
			{ TruckOdometer = value; }
		}

		public override string ToString()
		{
			return TimestampUtc + " Pos:(" + Latitude + ", " + Longitude + ") Odo: " + Odometer;
		}

		public override bool Equals(object obj)
		{
			// This is an exact type match, so subclasses never compare equal.
			if (obj == null || obj.GetType() != typeof(Breadcrumb))
				return false;
			var compare = (Breadcrumb)obj;

			// Position and odometer compare within small tolerances, so this equality is not
			// transitive. Odometer compares the fallback value, not TruckOdometer.
			return
				TimestampUtc == compare.TimestampUtc &&
				DriverGlobalId == compare.DriverGlobalId &&
				Truck == compare.Truck &&
				Math.Abs(Odometer - compare.Odometer) <= 0.0001 &&
				Math.Abs(Latitude - compare.Latitude) <= 0.00001 &&
				Math.Abs(Longitude - compare.Longitude) <= 0.00001;
		}

		public override int GetHashCode()
		{
			var tsh = TimestampUtc.GetHashCode();
			var drh = DriverGlobalId.GetHashCode();
			var trh = Truck != null ? Truck.GetHashCode() : 0;

			// + binds tighter than ^, so this is (tsh+37)^(drh+17)^(trh+19). Only exactly compared
			// fields are hashed, which keeps it consistent with the tolerant Equals.
			return tsh + 37 ^ drh + 17 ^ trh + 19;
		}
	}
}
