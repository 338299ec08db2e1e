/*
 * Job statuses numbered from zero: Pending, Running, Completed, Failed.
 */
namespace Eclipse.Logbook.Entities
{
    public enum StatusTypes
    {
        Pending,
        Running,
        Completed,
        Failed
    }
}
