/*
 * Driver exemption setting. Normal is 0, so it is the default.
 */
namespace Eclipse.Logbook.Core.FmcsaTranslator.Domain
{
    public enum FmcsaExemptDriverConfiguration
    {
        Normal = 0,
        Exempt = 1
    }
}
