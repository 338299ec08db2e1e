/*
 * FMCSA account kinds: Driver is 0 and SupportPersonnel is 1.
 */
namespace Eclipse.Logbook.Core.FmcsaTranslator.Domain
{
    public enum FmcsaAccountType
    {
        Driver = 0,
        SupportPersonnel = 1
    }
}
