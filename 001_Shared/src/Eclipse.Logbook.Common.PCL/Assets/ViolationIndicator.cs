namespace PrireTo.Audit.Api
{
    /// <summary>
    /// A ViolationIndicator represents a violation of ELD regulations.
    /// </summary>
    public enum ViolationIndicator
    {
        /// <summary>
        /// Driving on the clock
        /// </summary>
        Driving = 0,

        /// <summary>
        /// On duty on the clock
        /// </summary>
        OnDuty = 1,

        /// <summary>
        /// Shift violation
        /// </summary>
        Shift = 2,

        /// <summary>
        /// Rest break violation
        /// </summary>
        RestBreak = 3,

        /// <summary>
        /// Multiday violation
        /// </summary>
        Multiday = 4,

        /// <summary>
        /// Average speed violation
        /// </summary>
        AvgSpeed = 5,

        /// <summary>
        /// City speed violation
        /// </summary>
        CitySpeed = 6,

        /// <summary>
        /// Team conflict violation
        /// </summary>
        TeamConflict = 7,

        /// <summary>
        /// Falsification
        /// </summary>
        Falsification = 8,

        /// <summary>
        /// Driving per day violation
        /// </summary>
        DrivingPerDay = 9,

        /// <summary>
        /// On Duty per day violation
        /// </summary>
        OnDutyPerDay = 10,

        /// <summary>
        /// Off duty per day violation
        /// </summary>
        OffDutyPerDay = 11,

        /// <summary>
        /// Violates mandatory rest rule
        /// </summary>
        MandatoryRest = 12,

        /// <summary>
        /// GPS Malfunction
        /// </summary>
        Gps = 13,

        /// <summary>
        /// Shift clock violation
        /// </summary>
        LocalLogShift = 14
    }
}
