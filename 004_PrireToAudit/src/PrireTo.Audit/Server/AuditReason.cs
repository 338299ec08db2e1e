/*
 * Public counterparts of the internal forecast types, holding durations as TimeSpan instead of
 * int. RestForcast carries one rest option, and Forcast groups the rest forecasts, the current
 * snapshots and the jurisdiction name. Neither class has a constructor or logic, so the lists in
 * Forcast stay null until assigned.
 */
using System;
using System.Collections.Generic;

#pragma warning disable 1591

namespace PrireTo.Audit
{
    public class RestForcast
    {
        private string restType;
        private TimeSpan targetRest;
        private TimeSpan minimumRest;
        private string dutyStatuses;
        private TimeSpan currentAvailable;
        private TimeSpan newAvailable;
        private TimeSpan availableIncrease;
        private bool doesAvailableIncrease;
        private TViolationIndicator limitingRule;

        public string RestType
        {
            get { return restType; }
            set { restType = value; }
        }

        public TimeSpan TargetRest
        {
            get { return targetRest; }
            set { targetRest = value; }
        }

        public TimeSpan MinimumRest
        {
            get { return minimumRest; }
            set { minimumRest = value; }
        }


        public string DutyStatuses
        {
            get { return dutyStatuses; }
            set { dutyStatuses = value; }
        }

        public TimeSpan CurrentAvailable
        {
            get { return currentAvailable; }
            set { currentAvailable = value; }
        }

        public TimeSpan NewAvailable
        {
            get { return newAvailable; }
            set { newAvailable = value; }
        }

        public TimeSpan AvailableIncrease
        {
            get { return availableIncrease; }
            set { availableIncrease = value; }
        }

        /// <summary>
        /// A plain field here, not derived from AvailableIncrease as in the internal TRestForcast,
        /// so whoever fills the object must set it.
        /// </summary>
        public bool DoesAvailableIncrease
        {
            get { return doesAvailableIncrease; }
            set { doesAvailableIncrease = value; }
        }

        public TViolationIndicator LimitingRule
        {
            get { return limitingRule; }
            set { limitingRule = value; }
        }

    }
        
    public class Forcast
    {
        private List<RestForcast> FRestForcasts;
        /// <summary>
        /// Holds a list of snapshots, where the internal TForcast holds a single one.
        /// </summary>
        private List<AuditSnapshot> FCurrentSnapshot;
        private string jurisdiction;

        public string Jurisdiction
        {
            get { return jurisdiction; }
            set { jurisdiction = value; }
        }

        public List<RestForcast> RestForcasts
        {
            get { return FRestForcasts; }
            set { FRestForcasts = value; }
        }

        public List<AuditSnapshot> CurrentSnapshot
        {
            get { return FCurrentSnapshot; }
            set { FCurrentSnapshot = value; }
        }


    }
}
