/*
 * Loads the offices and wraps each in an OfficeModel built with its region, keeping the Office
 * itself on the model.
 */
using System.Linq;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Companies
{
	public partial class OfficeModel
	{
		public override IQueryable<OfficeModel> Get(IQueryable<Office> query)
		{
			return query.ToList().Select(each => new OfficeModel(each, each.Region) { Office = each }).AsQueryable();
		}
	}
}
