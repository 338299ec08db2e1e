/*
 * Saves a forum's product and area, creating an active forum when ForumId matches none. It also
 * projects forum queries into ForumModel, with the login ids of each forum's subscriptions.
 */
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Conversations
{
    public partial class ForumModel
    {
        public void Save()
        {
            // A new forum starts active; an existing forum keeps its IsActive value.
            var forum = Forum.Get(ForumId).FirstOrDefault() ?? DataStore.Add(new Forum { IsActive = true });

            forum.Product = Product;
            forum.Area = Area;
            DataStore.Save();
            // Read back after DataStore.Save, so a newly added forum's id reaches the model.
            ForumId = forum.ForumId;
        }
    }

    public static class ForumModelExtensions
    {
        public static IQueryable<ForumModel> ToForumModel(this IQueryable<Forum> query)
        {
            return query.Select(each => new ForumModel
            {
                ForumId = each.ForumId,
                Product = each.Product,
                Area = each.Area,
                Subscriptions = each.Subscriptions.Select(subscription => subscription.LoginId).ToList()
            });
        }
    }
}
