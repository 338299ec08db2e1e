/*
 * Holds an HOS audit's outcome: lists of rules, rest forecasts and violations, plus two
 * timestamps. The constructor gives each list a fresh empty instance and sets both timestamps to
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Types
{
    public class AuditResults: IDisposable
    {
        public AuditResults()
        {
            HosRules = new List<HosRule>();
            RestForcasts = new List<RestForcast>();
            HosViolations = new List<HosViolation>();
            LastAuditTimestamp = DateTime.MinValue;
            AuditAsOf = DateTime.MinValue;
        }

        public List<HosRule> HosRules { get; set; }

        public List<RestForcast> RestForcasts { get; set; }        

        public List<HosViolation> HosViolations { get; set; }

        public DateTime LastAuditTimestamp { get; set; }

        public DateTime AuditAsOf { get; set; }

        /// <summary>
        /// Clears each list and then nulls the property, so after Dispose readers must check for
        /// null. Any other holder of the same list instance also sees it emptied. The null checks
        /// let a second Dispose call return without throwing.
        /// </summary>
        public void Dispose()
        {
            if (HosRules != null)
            {
                HosRules.Clear();
                HosRules = null;
            }
            if (RestForcasts != null)
            {
                RestForcasts.Clear();
                RestForcasts = null;
            }
            if (HosViolations != null)
            {
                HosViolations.Clear();
                HosViolations= null;
            }
        }
    }
}
