/*
 * Violation categories with explicit values 0 to 6. FormAndManner, at 0, is the default.
 */
namespace Eclipse.Logbook.Application.Models.Violations
{
    public enum ViolationTypes
    {
        FormAndManner = 0,
        MissingLogs = 1,
        MultiDay = 2,
        Shift = 3,
        OnDuty = 4,
        Driving = 5,
        Inspection = 6
    }
}
