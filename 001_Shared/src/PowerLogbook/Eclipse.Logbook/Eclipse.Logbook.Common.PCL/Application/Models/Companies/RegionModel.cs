/*
 * Region model that validates a name, creates or updates the region entity, and deletes it when it
 * has no offices. It wraps a private Region entity set by the constructor or by Save.
 */
using System;
using System.Linq;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Exceptions;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Application.Models.Companies
{
	public partial class RegionModel : DataModel<Region, RegionModel>
	{
		private Region Region { get; set; }

		public string Name { get; set; }

		public int RegionId { get; set; }

		public bool HasOffices { get; set; }

		public RegionModel()
		{
		}

		public RegionModel(Region region)
		{
			Region = region;
		}

		public static RegionModel New()
		{
			return DataStore.Add(new RegionModel(new Region
			{
				CompanyId = LogbookSession.Current.CompanyId
			}));
		}

		public void Save()
		{
			if (string.IsNullOrEmpty(Name))
			{
				throw new LogbookValidationException("You must enter a region name.");
			}
			// Names are compared lower-cased and ordinal against every region from Get, skipping
			// this RegionId; e.g. "North" clashes with an existing "north" that has another id.
			var regionModels = Get().ToList().ToArray();
			if (regionModels.Any(each => (string.Compare(each.Name.ToLower(), Name.ToLower(), StringComparison.Ordinal) == 0) && (each.RegionId != RegionId)))
			{
				throw new LogbookValidationException("A region already exists by that name.");
			}
			// With no match for RegionId, New creates a region in the current session's company
			// before the name is set and saved.
			RegionModel region = regionModels.FirstOrDefault(each => each.RegionId == RegionId) ?? New();
			Region = region.Region;
			Region.Name = Name;
			DataStore.Save();
		}

		public void Delete()
		{
		    // The delete runs only if the region's company is found under read security; otherwise
		    // nothing happens. HasOffices is the model's own flag, not a fresh query.
		    Entities.Company company = DataStore.Get<Entities.Company>().WithSecurity(AccessTypes.Read).FirstOrDefault(each => each.CompanyId == Region.CompanyId);
		    if (company != null)
		    {
		        if (HasOffices)
		        {
		            throw new Exception("You cannot delete a region which contains offices.");
		        }
		        DataStore.Delete(Region);
		        DataStore.Save();
		    }
		}
	}
}
