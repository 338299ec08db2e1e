/*
 * Forums and per-login subscriptions. Get and GetAll return only active forums, and SignIn and
 * SignOut add or remove the ForumSubscription for a login and this forum.
 */
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using Eclipse.Logbook.Shared.Interfaces;
using Eclipse.Logbook.Data;

namespace Eclipse.Logbook.Entities
{
	public class Forum : IForum
	{
		public static IQueryable<Forum> Get(int forumId)
		{
			return GetAll().Where(each => each.ForumId == forumId);
		}
		
		public static IQueryable<Forum> GetAll()
		{
			return DataStore.Get<Forum>().Where(each => each.IsActive);
		}
		
		public Forum SignIn(int loginId)
		{
			// A subscription is added only when none exists, so repeated sign-ins leave one row.
			// Both methods return this for chaining and neither calls DataStore.Save.
			var existing = ForumSubscription.GetByLoginAndForum(loginId, ForumId).FirstOrDefault();
			if (existing == null)
			{
				DataStore.Add<ForumSubscription>(new ForumSubscription { LoginId = loginId, ForumId = ForumId });
			}
			return this;
		}
		
		public Forum SignOut(int loginId)
		{
			var existing = ForumSubscription.GetByLoginAndForum(loginId, ForumId).FirstOrDefault();
			if (existing != null)
			{
				DataStore.Delete<ForumSubscription>(existing);
			}
			return this;
		}
		
		public int ForumId
		{
			get;
			set;
		}
		
		public string Product
		{
			get;
			set;
		}
		
		public string Area
		{
			get;
			set;
		}
		
		public bool IsActive
		{
			get;
			set;
		}
		
		public List<ForumSubscription> Subscriptions
		{
			get;
			set;
		}
	}
}
