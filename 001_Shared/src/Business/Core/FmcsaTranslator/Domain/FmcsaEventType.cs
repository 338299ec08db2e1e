/*
 * Event types valued 1 to 7. None is 0, so a default value matches no member.
 */
namespace Eclipse.Logbook.Core.FmcsaTranslator.Domain
{
    public enum FmcsaEventType
    {
        DutyChange = 1,
        IntermediateLog = 2,
        PersonalUseOrYardMove = 3,
        DriverCertification = 4,
        DriverLoginOrLogout = 5,
        EnginePower = 6,
        MalfunctionOrDataDiagnostic = 7
    }
}
