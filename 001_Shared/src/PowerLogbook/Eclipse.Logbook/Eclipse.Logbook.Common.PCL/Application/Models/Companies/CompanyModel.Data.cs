/*
 * Turns companies into CompanyModel objects in memory. It copies the company's own fields and,
 * when the company has a primary office, that office's code, region and address through an
 * OfficeModel.
 */
using System.Linq;
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Companies
{
	public partial class CompanyModel
	{
		public IQueryable<CompanyModel> Get(IQueryable<Company> query)
		{
			// ToList runs the query first, so FromCompany's method calls run on loaded objects.
			return query.ToList().Select(company => FromCompany(company)).AsQueryable();
		}

		private static CompanyModel FromCompany(Company company)
		{
			var model = new CompanyModel
			{
				CompanyId = company.CompanyId,
				CompanyName = company.Name,
				Authority = company.GetAuthority(),
				PublicNumber = company.GetPublicNumber(),
				VehicleOwnerId = company.VehicleOwnerId,
				InvoiceOwnerId = company.InvoiceOwnerId ?? 0,
				HasSupport = company.HasSupport,
				MultidayBasis = company.MultidayBasis,
				DefaultJurisdiction = company.DefaultJurisdiction
			};

			var office = company.GetPrimaryOffice();
			// Without a primary office, the office, region and address fields keep their defaults.
			if (office != null)
			{
				var officeModel = new OfficeModel(office, office.Region);
				model.OfficeId = officeModel.OfficeId;
				model.OfficeCode = officeModel.OfficeCode;
				model.RegionId = officeModel.RegionId;
				model.RegionName = officeModel.RegionName;
				model.AddressLine1 = officeModel.AddressLine1;
				model.AddressLine2 = officeModel.AddressLine2;
				model.City = officeModel.City;
				model.State = officeModel.State;
				model.PostalCode = officeModel.PostalCode;
				model.Timezone = officeModel.Timezone;
			}

			return model;
		}
	}
}
