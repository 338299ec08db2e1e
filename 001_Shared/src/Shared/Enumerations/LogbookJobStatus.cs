/*
 * Job progress states numbered from zero, with Pending first.
 */
namespace Eclipse.Logbook.Enumerations
{
    public enum LogbookJobStatus
    {
        Pending,
        Processing,
        Success,
        Failure
    }
}
