/*
 * Holds one device trail record (position, odometer, start and optional finish, moving flag) and
 * builds an OData filter template for trails. Finish time and finish coordinates have protected
 * setters, so only this class or a subclass can set them.
 */
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.OData;
using System;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.Devices
{
    public partial class DeviceTrailModel : IDataModel<DeviceTrail, DeviceTrailModel>
    {
        public string SerialNumber { get; set; }

        public string DeviceId { get; set; }

        public int DriverId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double FinishLatitude { get; protected set; }
        public double FinishLongitude { get; protected set; }
        public decimal Odometer { get; set; }
        public DateTime Start { get; set; }
        public DateTime? Finish { get; protected set; }
        public bool IsMoving { get; set; }

        public bool IsTransient { get; set; }

        /// <summary>
        /// Returns a query-string template rather than a finished filter. The literal placeholders
        /// {0} (driver id), {1} (earliest Start) and {2} (latest Start) stay in the text, so the
        /// caller must substitute them before use. Both Start bounds are inclusive.
        /// </summary>
        public static string FilterByDateRange()
        {
            return ODataConverter.Get<DeviceTrailModel>()
                .Where(each => each.DriverId, ConditionTypes.EqualTo, "{0}")
                .Where(each => each.Start, ConditionTypes.GreaterThanOrEqualTo, "{1}")
                .Where(each => each.Start, ConditionTypes.LessThanOrEqualTo, "{2}")
                .GetQueryString();
        }
    }
}
