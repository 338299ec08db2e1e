/*
 * Lists only the regions of the current session's company, each with its id, its name and whether
 * it has any office.
 */
using System.Linq;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Application.Models.Companies
{
	public partial class RegionModel
	{
		public override IQueryable<RegionModel> Get(IQueryable<Region> query)
		{
			var companyId = LogbookSession.Current.CompanyId;

			return query.Where(each => each.CompanyId == companyId).Select(each => new RegionModel(each)
			{
				RegionId = each.RegionId,
				Name = each.Name,
				HasOffices = each.Offices.Any()
			});
		}
	}
}
