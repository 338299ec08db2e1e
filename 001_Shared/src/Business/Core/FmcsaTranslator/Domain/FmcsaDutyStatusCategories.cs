/*
 * Duty status categories 1 to 4, the same values as DutyStatusTypes' positive members.
 */
namespace Eclipse.Logbook.Core.FmcsaTranslator.Domain
{
    public enum FmcsaDutyStatusCategories
    {
        OffDuty = 1,
        SleeperBerth = 2,
        Driving = 3,
        OnDuty = 4
    }
}
