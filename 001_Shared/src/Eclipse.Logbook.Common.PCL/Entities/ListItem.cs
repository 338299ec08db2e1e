using Eclipse.Logbook.Data;
using Eclipse.Logbook.Security;
using System.Linq;

namespace Eclipse.Logbook.Entities
{
	public class ListItem : BaseEntity<ListItem>
	{
		public override System.Linq.IQueryable<ListItem> ApplySecurity(System.Linq.IQueryable<ListItem> source, AccessTypes permissionType)
		{
			// Only shared items (no CompanyId) and items of the current user's company are
			// visible. The access type is not considered.
			int currentCompany = UserContext.Current.CompanyId;

			return source.Where(each => each.CompanyId == null || each.CompanyId == currentCompany);
		}

		public int ListItemId { get; set; }

		public string Type { get; set; }
		public string Value { get; set; }

		public string Description { get; set; }
		public bool IsDefault { get; set; }
		public int Index { get; set; }		// used to force the order that they are shown

		public int? ParentListItemId { get; set; }	// used to create a child relation
		public ListItem ParentListItem { get; set; }

		public int? CompanyId { get; set; }		// used to link to a company if this is custom only for them
		public Company Company { get; set; }
	}
}
