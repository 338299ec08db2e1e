/*
 * Duty statuses numbered one to four, with Deleted at minus one.
 */
namespace Eclipse.Logbook.Application.Models.DutyChanges
{
    public enum DutyStatusTypes
    {

        Deleted = -1,
        OffDuty = 1,
        Sleeper = 2,
        Driving = 3,
        OnDuty  = 4
    }
}
