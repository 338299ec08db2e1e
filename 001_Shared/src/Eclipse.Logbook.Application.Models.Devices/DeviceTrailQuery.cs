/*
 * Narrows a DeviceTrail query by whichever criteria are set, adding one filter per criterion, so
 * unset criteria leave the query unchanged.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public class DeviceTrailQuery
    {
        public int PersonId { get; set; }
        public string SerialNumber { get; set; }
        public string EmployeeNumber { get; set; }
        public string VehicleNumber { get; set; }
        public DateTime? Date { get; set; }

        /// <summary>
        /// PersonId applies only above 0, and the text criteria only when non-empty. With nothing
        /// set, the query comes back as given.
        /// </summary>
        public IQueryable<DeviceTrail> Apply(IQueryable<DeviceTrail> query)
        {
            DateTime date = (Date != null) ? ((DateTime)Date) : DateTime.UtcNow;
            date = date.Date;

            if (PersonId > 0)
            {
                query = query.ByPerson(PersonId);
            }

            if (string.IsNullOrEmpty(EmployeeNumber) == false)
            {
               query = query.ByEmployeeNumber(EmployeeNumber);
            }

            if (string.IsNullOrEmpty(SerialNumber) == false)
            {
                query = query.ByDeviceSerialNumber(SerialNumber);
            }

            if (string.IsNullOrEmpty(VehicleNumber) == false)
            {
                query = query.ByVehicleNumber(VehicleNumber);
            }

            // Date is cut to midnight, so a Date at 15:30 filters from 00:00 that day up to 00:00
            // the next day.
            if (Date != null)
            {
                query = query.ByDateRange(date, date.AddDays(1));
            }

            return query;
        }
    }
}
