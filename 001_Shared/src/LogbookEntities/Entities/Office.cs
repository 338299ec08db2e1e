/*
 * Office entity whose queries are limited to the session's company, except for device sessions.
 * Save copies a CompanyModel onto the matching office or a newly added one, creating its address
 * when missing. SetCompany picks or creates a region, and Delete only removes offices the session
 * can read.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application.Models.Companies;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities.Interfaces;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Shared;
using Eclipse.Logbook.Shared.Interfaces;

namespace Eclipse.Logbook.Entities
{
	public partial class Office : BaseEntity<Office>, HasEmployees, IOffice
	{

		public Office()
		{
			Employees = new List<Employment>();
			Phones = new List<Phone>();
		}




		public override IQueryable<Office> ApplySecurity(IQueryable<Office> source, AccessTypes permissionType)
		{
			if (LogbookSession.Current.Role.IsDevice()) return source;
			// The company id is read into a local so the predicate compares against a fixed value
			// rather than the session object.
			int companyId = LogbookSession.Current.CompanyId;
			return source.Where(each => each.CompanyId == companyId);

		}

		public static Office Save(CompanyModel model){

			// The related Company, Address and Phones are selected along with the office; q is
			// null when no office has model.OfficeId, and a new office is then added instead.
			var q = DataStore.Get<Office>()
				.Select(each => new {Office = each, each.Company, each.Address, each.Phones})
				.FirstOrDefault(each => each.Office.OfficeId == model.OfficeId);
			var office = q != null? q.Office : DataStore.Add(Office.New());
			office.CompanysOfficeCode = model.OfficeCode;
			// Every saved office is marked primary, whether it is new or existing.
			office.IsPrimary = true;
			if(office.Address == null) {
				office.Address = DataStore.Add(Address.New());
			}
			office.Address.AddressLine1 = model.AddressLine1;
			office.Address.AddressLine2 = model.AddressLine2;
			office.Address.City = model.City;
			office.Address.State = model.State;
			office.Address.PostalCode = model.PostalCode;
			office.Address.Timezone = model.Timezone;
			office.SetRegion(model.RegionId);

			return office;

		}

		public void SetCompany(Company company)
		{
			Company = company;
			CompanyId = company.CompanyId;
			var region = Company.Regions.FirstOrDefault();
			// When the company has no regions, a region named after Address.City is added, so
			// Address must already be set in that case.
			if(region == null) {
				region = DataStore.Add<Region>(new Region() {CompanyId = CompanyId, Name = Address.City});
			}
			Region = region;
		}

		public void SetRegion(int regionId)
		{
			// Ids of zero or less leave Region unchanged; an id with no matching region sets
			// Region to null.
			if(regionId > 0) {
				Region = DataStore.Get<Region>().FirstOrDefault(each => each.RegionId == regionId);
			}

		}

		public override void Delete()
		{
			// Re-reads this office through the read-security filter; an office of another company
			// is not found and is left in place.
			var office = DataStore.Get<Office>().WithSecurity(AccessTypes.Read).FirstOrDefault(each => each.OfficeId == OfficeId);
			if(office != null) {
				base.Delete();
			}
		}

		public int OfficeId { get; set; }
		public string AuthorityOverride { get; set; }
		public string PublicNumberOverride { get; set; }
		public bool IsPrimary { get; set; }
		public int DueDays { get; set; }
		public Address Address { get; set; }
		public int AddressId { get; set; }
		public List<Phone> Phones { get; set; }
		public int StartHour { get; set; }
		public string Jurisdictions { get; set; }
		public Company Company { get; set; }
		public int CompanyId { get; set; }
		public string CompanysOfficeCode { get; set; }
		public string DescendantSupportLevels { get; set; }
		public List<Employment> Employees { get; set; }
		public Region Region { get; set; }
		public int RegionId { get; set; }

		public IAddress GetAddress()
		{
			return Address;
		}
	}

}
