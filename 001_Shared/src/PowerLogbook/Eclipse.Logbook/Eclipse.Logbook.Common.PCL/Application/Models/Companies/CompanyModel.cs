/*
 * Company-level model that validates a company and stores it together with its office. Save checks
 * the authority and public number and rejects a pair already held by another company. When a
 * session is signed in, only site admins may edit an existing company. A missing company is
 * created through TryCreateCompany, and a new one is linked to its authority. Save then stores the
 * office through Office.Save, gives it a region, and writes the stored CompanyId back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application.Models.Accounting;
using Eclipse.Logbook.Application.Models.Addresses;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Interfaces;
using Eclipse.Logbook.Security;
using Eclipse.Plugin;

namespace Eclipse.Logbook.Application.Models.Companies
{
	public partial class CompanyModel : HasInvoices, IHasAddress, IDataModel<Company, CompanyModel>
	{
		public int CompanyId { get; set; }

		public int OfficeId { get; set; }

		public int RegionId { get; set; }

		public string RegionName { get; set; }

		public string Phone { get; set; }

		public string OfficeCode { get; set; }

		public string AddressLine1 { get; set; }

		public string AddressLine2 { get; set; }

		public string City { get; set; }

		public string State { get; set; }

		public string PostalCode { get; set; }

		public string Timezone { get; set; }

		public string PublicNumber { get; set; }

		public string Authority { get; set; }

		public string CompanyName { get; set; }

		public int? VehicleOwnerId { get; set; }

		public int InvoiceOwnerId { get; set; }

		public bool HasSupport { get; set; }

		public MultidayBasis MultidayBasis { get; set; }

		public string DefaultJurisdiction { get; set; }

		public List<string> AvailableJurisdictions { get; set; }

		public string GetContact()
		{
			return Phone;
		}

		public string GetName()
		{
			return CompanyName;
		}

		public void Save()
		{
		    // Authority holds the authority's value string, matched against Authority.Value. An
		    // unknown value or a missing public number stops the save before anything changes.
		    Authority authority = DataStore.Get<Authority>().FirstOrDefault(each => each.Value == Authority);
		    if (authority == null)
		    {
		        throw new Exception("Authority does not exist.");
		    }
		    if (PublicNumber.IsNull())
		    {
		        throw new Exception("Public number is required.");
		    }
		    Company companyById = Company.Get(CompanyId).FirstOrDefault();
		    Company companyByAuthority = Company.Get().ByAuthority(Authority, PublicNumber).FirstOrDefault();
		    // A match on authority and public number is allowed only when it is the company being
		    // edited; e.g. editing company 5 whose pair already belongs to company 7 throws.
		    if (companyByAuthority != null && (companyById == null || companyById.CompanyId != companyByAuthority.CompanyId))
		    {
		        throw new Exception("Company already exists with that authority and public number.");
		    }

		    // The check applies only when an existing company was found and a session is signed
		    // in. Creations and callers without a session skip it.
		    if (LogbookSession.Current.IsAuthenticated && companyById != null)
		    {
		        if (!LogbookSession.Current.Role.IsSiteAdmin())
		        {
		            throw new Exception("You do not have rights to modify this company.");
		        }
		    }

		    if (companyById == null)
		    {
		        companyById = TryCreateCompany(authority.Value, PublicNumber, CompanyName);
		    }

		    companyById.Name = CompanyName;
		    // A CompanyId of zero means the company is not stored yet. The first Save runs before
		    // the CompanyAuthority row copies companyById.CompanyId.
		    if (companyById.CompanyId == 0)
		    {
		        DataStore.Save();
		        DataStore.Add(new CompanyAuthority
		        {
		            AuthorityId = authority.AuthorityId,
		            PublicNumber = PublicNumber,
		            CompanyId = companyById.CompanyId
		        });
		    }
		    // Office.Save receives this model, so the office is built from its address and office
		    // fields before it is attached to the company.
		    Office office = Office.Save(this);
		    office.SetCompany(companyById);
		    if (office.Region == null)
		    {
		        // An office with no region takes the company's first region, or a new one named
		        // after the office address city.
		        office.Region = office.Company.Regions.FirstOrDefault() ?? DataStore.Add(new Region
		        {
		            CompanyId = office.CompanyId,
		            Name = office.Address.City
		        });
		    }
		    DataStore.Save();
		    // Copied back only after the last save, so a new company's key reaches the caller once
		    // Save returns.
		    CompanyId = companyById.CompanyId;
		}

		/// <summary>
		/// Builds a company with an eight-character generated temporary password and adds it, plus
		/// a region for it, to the data store without saving; the caller saves. The name check runs
		/// first, then the authority is checked again by value.
		/// </summary>
		protected static Company TryCreateCompany(string authorityId, string publicNumber, string name)
		{
		    if (name.IsNull())
		    {
		        throw new Exception("You must enter a company name.");
		    }

		    string password = ServiceLocator.Get<ISecurityProvider>().GeneratePassword(8);
		    var company = new Company
		    {
		        TemporaryPassword = password,
		        Name = name
		    };

		    var authority = DataStore.Get<Authority>().FirstOrDefault(each => each.Value == authorityId);
		    if (authority == null)
		    {
		        throw new Exception("Authority does not exist.");
		    }

		    DataStore.Add(new Region(company));
		    DataStore.Add(company);

		    return company;
		}
	} 
}
