using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Types
{
    public class AuditOptions
    {
        /// <summary>
        /// Defaults: audit as of the current clock, log day starting at midnight, current stats and
        /// end driving on, forecast and violations off, no results holder.
        /// </summary>
        public AuditOptions()
            : this(CurrentTime.UtcNow, "", null, new TimeSpan(), null, "", true, true, false, false, null)
        {
        }

        public AuditOptions(DateTime auditAsOf, string driver, List<DutyMoment> dutyMoments, TimeSpan logStartTime, List<TimelineJurisdiction> jurisdictions, string defaultJurisdiction,
            bool addDrivingToEnd, bool auditForCurrentStats, bool auditForForcast, bool auditForViolations, AuditResults auditResults)
        {
            AuditAsOf = auditAsOf;
            Driver = driver;
            // Null lists become empty so consumers can iterate without checks. The setters can
            // still assign null later.
            DutyMoments = dutyMoments ?? new List<DutyMoment>();
            LogStartTime = logStartTime;
            Jurisdictions = jurisdictions ?? new List<TimelineJurisdiction>();
            // A null or empty jurisdiction falls back to the fixed "US 70:8" default.
            DefaultJurisdiction = string.IsNullOrEmpty(defaultJurisdiction) ? "US 70:8" : defaultJurisdiction;
            AddDrivingToEnd = addDrivingToEnd;
            AuditForCurrentStats = auditForCurrentStats;
            AuditForForcast = auditForForcast;
            AuditForViolations = auditForViolations;
            // This may stay null; nothing here creates one.
            AuditResults = auditResults;
        }
        /// <summary>
        /// What the audit should be as of
        /// </summary>
        public DateTime AuditAsOf { get; set; }

        public string Driver { get; set; }

        /// <summary>
        /// The duty moments for the audits
        /// </summary>
        public List<DutyMoment> DutyMoments { get; set; }
        /// <summary>
        /// If ruleset allows driving at the end of the logbook (now) to extend out stop conditions.
        /// </summary>
        public bool AddDrivingToEnd { get; set; }
        /// <summary>
        /// Show all current stats, today's driving left, rest remaining, on duty remaining, is it legal, and all HOS rules
        /// </summary>
        public bool AuditForCurrentStats { get; set; }
        /// <summary>
        /// Calculate future stop conditions
        /// </summary>
        public bool AuditForForcast { get; set; }

        /// <summary>
        /// Calculate immediate violations
        /// </summary>
        public bool AuditForViolations { get; set; }

        public AuditResults AuditResults { get; set; }

        public TimeSpan LogStartTime { get; set; }

        public List<TimelineJurisdiction> Jurisdictions { get; set; }

        public string DefaultJurisdiction { get; set; }
    }   
}
