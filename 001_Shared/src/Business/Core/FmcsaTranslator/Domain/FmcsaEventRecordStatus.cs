/*
 * Event record statuses valued 1 to 4, with Active at 1.
 */
namespace Eclipse.Logbook.Core.FmcsaTranslator.Domain
{
    public enum FmcsaEventRecordStatus
    {
        Active = 1,
        InactiveChanged = 2,
        InactiveChangeRequested = 3,
        InactiveChangeRejected = 4
    }
}
