/*
 * Narrows a timeline sequence by optional criteria: each property that is set adds a Where clause,
 * and unset ones are skipped. The filtering is deferred, and most conditions read this object's
 * properties only when the result is enumerated.
 */
using Eclipse.Logbook.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Data.Criteria
{
    public class TimelineCriteria
    {
        #region Propeties
        public Type SettingType { get; set; }
        public Int32 DriverId { get; set; }
        public DateTime? ThruUtc { get; set; }
        public DateTime? TimestampUtc { get; set; }
        public String TractorNumber { get; set; }
        #endregion

        #region Operations
        public IEnumerable<T> Filter<T>(IEnumerable<T> collection)
            where T : TimelineValueBase
        {
            if (SettingType != null)
            {
                // SettingType must name a TimelineValueBase subclass with a parameterless
                // constructor; an instance is made only to read its SettingType value.
                var setting = Activator.CreateInstance(this.SettingType) as TimelineValueBase;
                collection = collection.Where(each => each.SettingType == setting.SettingType);
            }
            if (DriverId > 0)
                collection = collection.Where(each => (each.DriverGlobalId == 0 || each.DriverGlobalId == DriverId));
            if (ThruUtc != null)
                collection = collection.Where(each => each.TimestampUtc <= (DateTime?)ThruUtc);
            if (TimestampUtc != null)
                collection = collection.Where(each => each.TimestampUtc == (DateTime?)TimestampUtc);
            if (!String.IsNullOrEmpty(TractorNumber))
                collection = collection.Where(each => each.TractorNumber == TractorNumber || String.IsNullOrEmpty(each.TractorNumber));
            return collection;
        }
        #endregion
    }
}
