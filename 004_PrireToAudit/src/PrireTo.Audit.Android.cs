/*
 * Declares the enumerations and delegate signatures for an audit: kinds of audit and of violation,
 * forecast granularity, and callbacks that report violations, checkpoint violations, speeding,
 * recaps, multiday totals and details, resets, cleared ranges, added data and requests for more
 * data. It also declares, for use inside the assembly, an interface for building rest timelines, a
 * deferral result enum and a small static holder.
 */
namespace PrireTo.Audit {
    /// <summary>
    /// Each member has an explicit value, so the numbers stay the same if members are reordered or
    /// inserted.
    /// </summary>
    public enum TAuditType : int {
        Spanning = 0,
        MultiDay = 1,
        Speeding = 2,
        CitySpeed = 3,
        PerDay = 4,
        Falsification = 5,
    }

    /// <summary>
    /// Ordered from the finest interval to the coarsest, so a larger value means a coarser forecast
    /// step.
    /// </summary>
    public enum ForcastPrecision : int {
        FifteenMinutes = 0,
        ThirtyMinutes = 1,
        OneHour = 2,
        TwoHours = 3,
        FourHours = 4,
    }

    /// <summary>
    /// Has two members: Clear, and BuildRestTimelines, which takes the end of the audit range as an
    /// int rather than a DateTime.
    /// </summary>
    internal interface IRestTimelineBuilder {

        void Clear();

        void BuildRestTimelines(int endOfAuditRange);
    }

    public delegate void TAuditCompleteEvent(TDateTimeList dateList);

    public delegate void TCheckpointViolationFoundEvent (
        string driverCode,
        string cpType,
        string violSubClass,
        string description,
        string location,
        int cpTimestamp,
        int windowStart,
        int windowFinish,
        int timeRequired,
        bool requiredContinuous,
        string allowedStatuses
    );

    public delegate void TClearDataForTimeRangeEvent(System.DateTime earliest, System.DateTime latest);

    public delegate void TClearSingleCheckpointViolationEvent (
        string driverCode,
        string violSubClass,
        int cpTimestamp
    );

    public delegate void TDataAddedEvent(System.DateTime aTimestamp, string Data);

    /// <summary>
    /// The last three members are aliases: NoDeferral, DeferralShort and drNone share the values 0,
    /// 1 and 2 of the first three. Either name may be used, but an alias and its original cannot
    /// both be case labels in one switch, because duplicate case values do not compile.
    /// </summary>
    internal enum TDeferralResult : int {
        deferralResultSuccess = 0,
        deferralResultFail = 1,
        deferralResultNotUsed = 2,
        NoDeferral = deferralResultSuccess,
        DeferralShort = deferralResultFail,
        drNone = deferralResultNotUsed,
    }

    /// <summary>
    /// Passes its amounts as floats, while TRecapEvent declares its available, used, usedOnDay and
    /// forcast amounts as ints.
    /// </summary>
    public delegate void TMultiDayDetailsEvent (
        string driverCode,
        System.DateTime auditDateTime,
        string juris,
        int multidayTier,
        float available,
        float used,
        float usedOnDay,
        float forcast,
        float multidayRuleHours,
        int multiDayRuleNumDays,
        TDateTimeList historyDateTimeList,
        System.DateTime timeOfLastReset
    );

    public delegate void TMultiDayTotalsEvent(System.DateTime auditDateTime, float available, float used, float multidayRuleHours, int multiDayRuleNumDays, System.DateTime lastResetAt);

    public delegate void TMultidayResetAddedEvent (
        System.DateTime aTimestamp,
        System.DateTime StartOfReset,
        System.DateTime aEndOfReset,
        System.DateTime aStartOfTotalRest,
        System.DateTime aEndOfTotalRest,
        bool aManual,
        bool aQualifies,
        bool aDisqualifiedTooFrequent,
        bool aDisqualifiedNotSpanningOneToFiveTwice,
        string aDisqualificationReason,
        float aHoursWorked,
        float aMissingRestHours
    );

    public delegate void TNeedMoreDataEvent(System.DateTime earliestNeeded, System.DateTime latestNeeded, int direction);

    internal delegate void TNotifyEvent(object Sender);

    public delegate void TRecapClearRangeEvent (
        string driverCode,
        System.DateTime start,
        System.DateTime finish
    );

    public delegate void TRecapEvent (
        string driverCode,
        System.DateTime day,
        string juris,
        int available,
        int used,
        int usedOnDay,
        int forcast,
        int multidayHoursLimit,
        int multidayNumDays,
        System.DateTime endOfLastReset,
        System.DateTime endOfLastMidRest,
        TDayRecord[] dayArray
    );

    /// <summary>
    /// The list is passed by ref, so a handler may replace it with a different instance and the
    /// caller then sees that instance.
    /// </summary>
    public delegate void TRequestEditedDatesEvent(ref TDateTimeList dateList);

    public delegate void TSpeedingViolationFoundEvent (
        string driverCode,
        TViolationIndicator ruleType,
        int start,
        int finish,
        int actualTime,
        int shortestPossibleTime,
        float actDistance,
        float actSpeed,
        float maxDistance,
        float maxSpeed,
        string startLocation,
        string finishLocation
    );

    public delegate void TViolationClearRangeEvent (
        string driverCode,
        int auditType,
        System.DateTime start,
        System.DateTime finish,
        string specialCode
    );

    public delegate void TViolationFoundEvent (
        string driverCode,
        string jurisCode,
        TViolationIndicator ruleType,
        System.DateTime start,
        System.DateTime finish,
        System.TimeSpan timeInViolation,
        System.TimeSpan totalTimeInViolation,
        System.TimeSpan timeOverLimit,
        System.TimeSpan restDeficit,
        System.TimeSpan limitSize,
        System.TimeSpan restReqSize,
        int multidayNumDays
    );

    /// <summary>
    /// The names prefixed ind are aliases of earlier members; for example indMaxShift equals Shift
    /// (2) and indMaxUnbrokenDriving equals RestBreak (3). Only the last five, 15 to 19, add values
    /// beyond LocalLogShift (14).
    /// </summary>
    public enum TViolationIndicator : int {
        Driving = 0,
        OnDuty = 1,
        Shift = 2,
        RestBreak = 3,
        Multiday = 4,
        AvgSpeed = 5,
        CitySpeed = 6,
        TeamConflict = 7,
        Falsification = 8,
        DrivingPerDay = 9,
        OnDutyPerDay = 10,
        OffDutyPerDay = 11,
        MandatoryRest = 12,
        Gps = 13,
        LocalLogShift = 14,
        indMaxDriving = Driving, indMaxOnDuty = OnDuty, indMaxShift = Shift, indMaxUnbrokenDriving = RestBreak,
        indMultidayAverage = Multiday, indMaxDrivingPerDay = DrivingPerDay, indMaxOnDutyPerDay = OnDutyPerDay,
        indMaxOffDutyPerDay = OffDutyPerDay, indNotEnoughMandatoryRest = MandatoryRest, indMaxLocalShift = LocalLogShift,
        indRemarkMissing = 15, indLatLonMissing = 16, indExempt = 17, indMaxLocalDrivingSize = 18, indMaxLocalOnDutySize = 19,
    }

    /// <summary>
    /// Holds one public static int that any code in the assembly can read or change for the life of
    /// the process, with no synchronization of its own.
    /// </summary>
    internal static class TEsTimestamp {
        public static int bu;
    }
}
