/*
 * Event record origins valued 1 to 4; no member is 0.
 */
namespace Eclipse.Logbook.Core.FmcsaTranslator.Domain
{
    public enum FmcsaEventRecordOrigin
    {
        AutoByEld = 1,
        ManualByDriver = 2,
        ManualByNotDriver = 3,
        AssumedByUnidentifiedDriver = 4
    }
}
