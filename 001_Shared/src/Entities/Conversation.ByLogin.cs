using System.Linq;
using Eclipse.Logbook.Data;

namespace Eclipse.Logbook.Entities
{
    public partial class Conversation
    {
        /// <summary>
        /// The conversations in the forums the login subscribes to, and those it answers.
        /// </summary>
        public static IQueryable<Conversation> GetConversationsByLoginId(int loginId)
        {
            var forumIds = ForumSubscription.GetByLogin(loginId).Select(each => each.ForumId).ToList();

            return DataStore.Get<Conversation>()
                .Where(each => forumIds.Contains(each.ForumId) || each.ResponderLoginId == loginId);
        }
    }
}
