/*
 * Office view model filled from a person's office fields or from office and region interfaces, and
 * written back to an office entity. Save loads the office with its address and the company with
 * its regions. It creates an office and address when none has the given OfficeId, refuses an
 * office owned by another company, copies the address and flags, picks a region, saves and writes
 * back the stored OfficeId. Delete passes through to the internal Office entity, which must be set
 * first.
 */
using System.Linq;
using Eclipse.Logbook.Application.Models.Addresses;
using Eclipse.Logbook.Application.Models.Persons;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Exceptions;
using Eclipse.Logbook.Shared.Interfaces;

namespace Eclipse.Logbook.Application.Models.Companies
{
	public partial class OfficeModel : DataModel<Office, OfficeModel>, IHasAddress
	{
		public OfficeModel()
		{
		}

		/// <summary>
		/// Copies only the person's office fields; Phone, RegionName and IsPrimary keep their
		/// defaults.
		/// </summary>
		public OfficeModel(PersonModel person)
		{
			OfficeCode = person.OfficeCode;
			OfficeId = person.OfficeId;
			CompanyId = person.CompanyId;
			RegionId = person.RegionId;
			AddressLine1 = person.OfficeAddressLine1;
			AddressLine2 = person.OfficeAddressLine2;
			City = person.OfficeCity;
			State = person.OfficeState;
			PostalCode = person.OfficePostalCode;
			Timezone = person.OfficeTimezone;
		}

		/// <summary>
		/// A null region leaves RegionName and RegionId unset. A null address returns early with
		/// only the ids, code and primary flag filled.
		/// </summary>
		public OfficeModel(IOffice office, IRegion region)
		{
			OfficeId = office.OfficeId;
			CompanyId = office.CompanyId;
			OfficeCode = office.CompanysOfficeCode;
			IsPrimary = office.IsPrimary;
			if (region != null)
			{
				RegionName = region.Name;
				RegionId = region.RegionId;
			}
			IAddress address = office.GetAddress();
			if (address == null)
			{
				return;
			}
			AddressLine1 = address.AddressLine1;
			AddressLine2 = address.AddressLine2;
			City = address.City;
			State = address.State;
			PostalCode = address.PostalCode;
			Timezone = address.Timezone;
		}

		public int CompanyId { get; set; }

		public int OfficeId { get; set; }

		public int RegionId { get; set; }

		public string RegionName { get; set; }

		public string Phone { get; set; }

		public bool IsPrimary { get; set; }

		public string OfficeCode { get; set; }

		public string AddressLine1 { get; set; }

		public string AddressLine2 { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public string PostalCode { get; set; }

		public string Timezone { get; set; }

		internal Entities.Office Office { get; set; }

		public void Delete()
		{
			Office.Delete();
		}

		public override void Save()
		{
		    // Each projection returns the office's address and the company's regions together with
		    // the entity.
		    var officeAddressList = DataStore.Get<Office>().Select(each => new { Office = each, each.Address }).FirstOrDefault(each => each.Office.OfficeId == OfficeId);
		    var companyRegion = DataStore.Get<Company>().Select(each => new { Company = each, each.Regions }).FirstOrDefault(each => each.Company.CompanyId == CompanyId);
		    // An unknown CompanyId fails first, before any office is created.
		    if (companyRegion == null)
		    {
		        throw new LogbookValidationException(LogbookLocalization.InvalidCompany);
		    }
		    // No office with this OfficeId, e.g. zero for a new one, means a new office and
		    // address are added and tied to CompanyId. An existing office owned by a different
		    // company throws instead.
		    if (officeAddressList == null)
		    {
		        officeAddressList = new
		        {
		            Office = DataStore.Add(new Office()),
		            Address = DataStore.Add(new Entities.Address())
		        };
		        officeAddressList.Office.CompanyId = CompanyId;
		    }
		    else if (officeAddressList.Office.CompanyId != companyRegion.Company.CompanyId)
		    {
		        throw new LogbookValidationException(LogbookLocalization.InsufficientPermission);
		    }

		    var office = officeAddressList.Office;
		    office.CompanysOfficeCode = OfficeCode;
		    // An office without an address gets one here, so the assignments below never meet
		    // null.
		    if (office.Address == null)
		    {
		        office.Address = new Entities.Address();
		    }
		    office.Address.AddressLine1 = AddressLine1;
		    office.Address.AddressLine2 = AddressLine2;
		    office.Address.City = City;
		    office.Address.State = State;
		    office.Address.PostalCode = PostalCode;
		    office.Address.Timezone = Timezone;
		    office.IsPrimary = IsPrimary;
		    // The requested region is used when it belongs to the company, otherwise the company's
		    // first region, or null if it has none.
		    office.Region = companyRegion.Regions.FirstOrDefault(each => each.RegionId == RegionId) ?? companyRegion.Regions.FirstOrDefault();
		    DataStore.Save();
		    // Written back after saving, so a new office's key reaches the caller.
		    OfficeId = office.OfficeId;
		}
	}
}
