/*
 * Lists eleven names with implicit values counting from zero, so OffDuty is 0 and Enforcement is
 * 10.
 */
namespace Eclipse.Logbook.Mvc.Model
{
    public enum buttonNames
    {
        OffDuty,
        Sleeper,
        OnDuty,
        OffDutyOil,
        PersonalUse,
        PreTrip,
        Driving,
        PostTrip,
        Certify,
        Timeline,
        Enforcement
    }
}
