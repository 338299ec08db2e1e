/*
 * Callback signature that takes no arguments, for plain notifications.
 */
namespace Eclipse.Logbook.Core
{
    public delegate void NotifyEvent();
}
