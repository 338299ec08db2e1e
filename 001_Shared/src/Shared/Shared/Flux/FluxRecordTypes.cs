/*
 * Flux record kinds valued 1 to 10, with Unknown at -1. No member is 0, which is the enum's
 * default.
 */
namespace Eclipse.Logbook.Shared.Flux
{
    public enum FluxRecordTypes
    {
        Unknown = -1,
        Waypoint = 1,
        DutyChange = 2,
        Device = 3,
        Signature = 4,
        Setting = 5,
        Submit = 6,
        VehicleDefect = 7,
        PersonalUse = 8,
        EditAuthorization = 9,
        DataDiagnostics = 10
    }
}
