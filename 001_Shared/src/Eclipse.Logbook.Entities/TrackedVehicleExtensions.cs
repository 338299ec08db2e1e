/*
 * Query filters for device-to-vehicle installations, each returning a narrowed IQueryable so they
 * can be chained before the query runs.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Eclipse.Logbook.Entities
{
    public static class TrackedVehicleExtensions
    {
        public static IQueryable<TrackedVehicle> ByDevice(this IQueryable<TrackedVehicle> query, int deviceId)
        {
            return query.Where(each => each.DeviceId == deviceId);
        }

        public static IQueryable<TrackedVehicle> ByDeviceSerialNumber(this IQueryable<TrackedVehicle> query, string serialNumber)
        {
            return query.Where(each => each.Device.SerialNumber == serialNumber);
        }

        /// <summary>
        /// Keeps installations active at the given instant; both ends are inclusive and a null
        /// FinishUtc counts as still installed, so a row finishing exactly at the timestamp still
        /// matches.
        /// </summary>
        public static IQueryable<TrackedVehicle> ByDate(this IQueryable<TrackedVehicle> query, DateTime timestamptUtc)
        {
            return from each in query
                   where each.StartUtc <= timestamptUtc && (each.FinishUtc == null || each.FinishUtc >= timestamptUtc)
                   select each;
        }   
	}
}
