using System;

namespace Eclipse.Logbook.Types
{
    /// <summary>
    /// One hours-of-service limit as the audit reports it
    /// </summary>
    public class HosRule
    {
        public string Rule { get; set; }
        public string RuleType { get; set; }
        public string Jurisdiction { get; set; }
        public TimeSpan Limit { get; set; }
        public TimeSpan Used { get; set; }
        public TimeSpan Available { get; set; }
        public DateTime Timestamp { get; set; }
    }

    /// <summary>
    /// One hours-of-service violation as the audit reports it
    /// </summary>
    public class HosViolation
    {
        public string DriverCode { get; set; }
        public string Rule { get; set; }
        public string Jurisdiction { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public TimeSpan TimeInViolation { get; set; }
        public TimeSpan TotalTimeInViolation { get; set; }
        public TimeSpan TimeOverLimit { get; set; }
        public TimeSpan LimitSize { get; set; }
        public TimeSpan RestRequiredSize { get; set; }
        public int CycleNumberOfDays { get; set; }
    }

    /// <summary>
    /// What a rest would give back, as the audit forecasts it
    /// </summary>
    public class RestForcast
    {
        public string RestType { get; set; }
        public TimeSpan TargetRest { get; set; }
        public TimeSpan MinimumRest { get; set; }
        public string DutyStatuses { get; set; }
        public TimeSpan CurrentAvailable { get; set; }
        public TimeSpan NewAvailable { get; set; }
        public TimeSpan AvailableIncrease { get; set; }
        public bool DoesAvailabilityIncrease { get; set; }
    }

    /// <summary>
    /// A rest the driver can complete, and when
    /// </summary>
    public class RestTarget
    {
        public RestTarget(string caption, TimeSpan duration, DateTime restStartedAtUtc, DateTime completeAtUtc)
        {
            Caption = caption;
            Duration = duration;
            RestStartedAtUtc = restStartedAtUtc;
            CompleteAtUtc = completeAtUtc;
        }

        public string Caption { get; set; }
        public TimeSpan Duration { get; set; }
        public DateTime RestStartedAtUtc { get; set; }
        public DateTime CompleteAtUtc { get; set; }
    }
}
