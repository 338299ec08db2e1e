/*
 * Conversation status choices, numbered from zero in declaration order.
 */
namespace Eclipse.Logbook.Application.Models.Conversations
{
    public enum ConversationStatusTypes
    {
        New,
        Mine,
        Offline,
        RecentlyClosed
    }
}
