/*
 * Stores timestamped position and odometer readings for a tracked vehicle and formats them as
 * pipe-delimited records with hex odometer and engine-hour fields. Create finds the vehicle by
 * device serial number and returns an existing reading when one matches exactly. Otherwise it adds
 * a new transient reading to both the vehicle's Trails and the DataStore. DeviceTrailExtensions
 * adds ordering and filtering for these queries.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Application.Models.Devices;
using Eclipse.Logbook.Attributes;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Entities
{
	public partial class DeviceTrail : IDeviceTrail, HasLocation, ISecurityPolicy<DeviceTrail>
	{
		public int DeviceTrailId { get; set; }

		[Indexed]
		public DateTime EventUtc { get; set; }

		public int SoftSequence { get; set; }

		public TrackedVehicle TrackedVehicle { get; set; }

		public int TrackedVehicleId { get; set; }

		public bool IsMoving { get; set; }

		public double Latitude { get; set; }

		public double Longitude { get; set; }

		public decimal Odometer { get; set; }

		public decimal EngineHours { get; set; }

		public bool IsTransient { get; set; }

		public int GetDeviceId()
		{
			// Returns 0 when no vehicle is loaded.
			return TrackedVehicle == null ? 0 : TrackedVehicle.DeviceId;
		}

		public static IQueryable<DeviceTrail> Get()
		{
			// Ordered oldest first; Last gives the reverse order.
			return DataStore.Get<DeviceTrail>().OrderBy(each => each.EventUtc);
		}

		public static DeviceTrail Create(DeviceTrailModel model)
		{
			var vehicle = DataStore.Get<TrackedVehicle>().ByDeviceSerialNumber(model.SerialNumber).FirstOrDefault();

			// A serial number with no tracked vehicle throws DeviceNotInstalled before anything is
			// stored.
			if (vehicle == null)
			{
				throw new Exception(LogbookLocalization.DeviceNotInstalled);
			}

			// The duplicate check is over all trails, not only this vehicle's, and needs exactly
			// equal time, latitude and longitude.
			var existing = DataStore.Get<DeviceTrail>().FirstOrDefault(each => each.EventUtc == model.Start && each.Latitude == model.Latitude && each.Longitude == model.Longitude);

			if (existing != null)
			{
				return existing;
			}

			var trail = new DeviceTrail
			{
				Longitude = model.Longitude,
				Latitude = model.Latitude,
				Odometer = model.Odometer,
				EventUtc = model.Start,
				IsTransient = true,
				TrackedVehicle = vehicle
			};

			// The trail goes into the vehicle's list before DataStore.Add, and the value
			// DataStore.Add returns is what the caller gets.
			vehicle.Trails.Add(trail);

			return DataStore.Add(trail);
		}

		public string ToScoutRecord(Person person, string truckNumber)
		{
			var date = EventUtc.ToString("yyyyMMddHHmmss");
			// Coordinates are rounded to four decimals, so 45.123456 is written as 45.1235, and
			// the odometer field gets a " H" suffix.
			return string.Format("{0}| |MASTER|{1}|{2}|{3}|{4}|{5}"
				, date										//0.
				, IsMoving ? "MOVING" : "STOPPED"			//1. Status
				, Math.Round(Latitude, 4)					//2. Latitude
				, Math.Round(Longitude, 4)					//3. Longitude
				, MilesToCanBusOdometer(Odometer) + " H"	//4. Odometer
				, truckNumber);								//5. Truck Number
		}

		private static string MilesToCanBusOdometer(decimal miles)
		{
			// Worked case: 100 miles gives 160.934 km, truncated to 160, times 8 is 1280, written
			// as "500".
			var km5 = (int)(miles * 1.60934m);		//this converts stored miles to kilometers
			var multiplied = km5 * 8;				//multiply by 8 for can bus storage
			var result = multiplied.ToString("X");	//convert to a hex string

			return result;
		}

		public static string EngineHoursToCanBusHours(decimal? hours)
		{
			if (hours == null || hours.Value == 0)
			{
				// Null or zero hours give a blank field ten spaces wide.
				return "          ";
			}

			const decimal scale = 20.0m;				//the value that stored hours are divided by

			// Worked case: 1000 hours divided by 20 is 50, hex "32", padded to "00000032 A".
			// Convert rounds the quotient to the nearest whole number and throws when it rounds
			// below zero.
			var number = Convert.ToUInt32(hours / scale);
			var hex = number.ToString("X");
			return string.Format("{0:D8} {1}", hex.PadLeft(8, '0'), "A");
		}
	}

	public static class DeviceTrailExtensions
	{
		public static IQueryable<DeviceTrail> Last(this IQueryable<DeviceTrail> query)
		{
			// Sorts newest first only; it does not cut the result to one item.
			return query.OrderByDescending(each => each.EventUtc);
		}

		public static IQueryable<DeviceTrail> ByDeviceSerialNumber(this IQueryable<DeviceTrail> query, string serialNumber)
		{
			return query.Where(each => each.TrackedVehicle.Device.SerialNumber == serialNumber);
		}

		public static IQueryable<DeviceTrail> ByDateRange(this IQueryable<DeviceTrail> query, DateTime startTime, DateTime endTime)
		{
			// Both ends of the range are inclusive.
			return query.Where(each => startTime <= each.EventUtc && endTime >= each.EventUtc);
		}
	}
}
