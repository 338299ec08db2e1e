/*
 * Assigns explicit values 1 to 4, so default zero is unnamed.
 */
namespace Eclipse.Logbook.Platform.Application.Services.Domain
{
    public enum NotificationPriority
    {
        Emergency = 1,
        High = 2,
        Normal = 3,
        Low = 4
    }
}
