/*
 * Represents a forum by id, area and product, plus a list of subscription ids. It is built from an
 * IForum, or from a query through the ToForumModel extension.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Shared.Interfaces;

namespace Eclipse.Logbook.Application.Models.Conversations
{
    public partial class ForumModel : IDataModel<Forum, ForumModel>
    {
        public ForumModel()
        {
            Subscriptions = new List<int>();
        }

        /// <summary>
        /// Copies only ForumId and Area. Product stays null, and Subscriptions starts empty from
        /// the chained constructor.
        /// </summary>
        public ForumModel(IForum forum) : this()
        {
            this.ForumId = forum.ForumId;
            this.Area = forum.Area;
        }

        public System.Linq.IQueryable<ForumModel> Get(System.Linq.IQueryable<Forum> query)
        {
            return query.ToForumModel();
        }

        public int ForumId { get; set; }
        public string Product { get; set; }

        public string Area { get; set; }
        public List<int> Subscriptions { get; set; }
    }
}
