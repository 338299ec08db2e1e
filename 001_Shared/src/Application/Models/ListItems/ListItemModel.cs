/*
 * Overrides the DataModel Get projection so each list item maps to its description, value and
 * type. No filter or ordering is applied, so every row of the given query yields one model.
 */
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using System;
using System.Linq;

namespace Eclipse.Logbook.Application.Models.ListItems
{
    public class ListItemModel : DataModel<ListItem, ListItemModel>
    {
        public override IQueryable<ListItemModel> Get(IQueryable<ListItem> query)
        {
            return query.Select(each => new ListItemModel()
            {
                Description = each.Description,
                Value = each.Value,
                Type = each.Type,
            });
        }

        public string Description { get; set; }

        public string Value { get; set; }

        public string Type { get; set; }
    }
}
