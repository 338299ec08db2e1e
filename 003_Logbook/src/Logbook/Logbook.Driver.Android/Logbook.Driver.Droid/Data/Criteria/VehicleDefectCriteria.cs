/*
 * Narrows vehicle defects by optional time, vehicle and commit-state conditions, each applied as a
 * deferred Where only when set.
 */
using Eclipse.Logbook.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Data.Criteria
{
    public class VehicleDefectCriteria
    {
        #region Propeties
        public DateTime? BeforeUtc { get; set; }
        public Boolean IsUncommitted { get; set; }
        public String VehicleNumber { get; set; }
        #endregion
        #region Operations
        public IEnumerable<VehicleDefect> Filter(IEnumerable<VehicleDefect> defects)
        {
            if (BeforeUtc != null)
                defects = defects.Where(each => each.TimestampUtc < BeforeUtc);
            if (!String.IsNullOrEmpty(VehicleNumber))
                defects = defects.Where(each => each.VehicleNumber == VehicleNumber);
            // A defect counts as uncommitted when CommittedUtc lies outside the range from
            // EarliestValidDatabaseDate, inclusive, to LatestValidDatabaseDate, exclusive.
            if (IsUncommitted)
                defects = defects.Where(each => each.CommittedUtc < LogbookDatabaseContext.EarliestValidDatabaseDate || each.CommittedUtc >= LogbookDatabaseContext.LatestValidDatabaseDate);
            return defects;
        }
        #endregion
    }
}
