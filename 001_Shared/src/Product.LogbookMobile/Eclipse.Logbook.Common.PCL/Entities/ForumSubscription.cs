/*
 * Join records between a login and a forum, with DataStore queries by login alone or by login and
 * forum.
 */
using System.Linq;
using Eclipse.Logbook.Data;
using System.Linq.Expressions;

namespace Eclipse.Logbook.Entities
{
	public class ForumSubscription
	{
		public static IQueryable<ForumSubscription> GetByLogin(int loginId)
		{
			return DataStore.Get<ForumSubscription>().Where(each => each.LoginId == loginId);
		}
		
		public static IQueryable<ForumSubscription> GetByLoginAndForum(int loginId, int forumId)
		{
			// Matches through the Forum navigation's ForumId rather than the ForumId column;
			// Forum.SignIn and SignOut use this lookup.
			return DataStore.Get<ForumSubscription>().Where(each => each.Forum.ForumId == forumId && each.LoginId == loginId);
		}
		
		public int ForumSubscriptionId
		{
			get;
			set;
		}
		
		public Forum Forum
		{
			get;
			set;
		}
		
		public int ForumId
		{
			get;
			set;
		}
		
		public Login Login
		{
			get;
			set;
		}
		
		public int LoginId
		{
			get;
			set;
		}
	}
}
