/*
 * Models a company that can be a customer, seller, vehicle owner and support provider, and limits
 * which companies a query returns based on the current session. The helpers pick the primary
 * office and the first listed authority; several of them return an empty string or null instead of
 * failing when that data is missing.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Application;
using Eclipse.Logbook.Application.Models.Companies;
using Eclipse.Logbook.Attributes;
using Eclipse.Logbook.Entities.Interfaces;
using Eclipse.Logbook.Security;
using Eclipse.Logbook.Extensions;

#endregion

namespace Eclipse.Logbook.Entities
{
    public class Company : BaseEntity<Company>, HasVehicles, ProvidesSupport, IsSeller, IsCustomer
    {
        /// <summary>
        /// The collections start empty so the lookup helpers below can call FirstOrDefault without
        /// a null check.
        /// </summary>
        public Company()
        {
            Offices = new List<Office>();
            Regions = new List<Region>();
            Authorities = new List<CompanyAuthority>();
        }

        /// <summary>
        /// Checks run in order: no authenticated session returns an empty result; a device role
        /// sees every company; any role other than site admin is narrowed to its own CompanyId;
        /// site admins see every company.
        /// </summary>
        public override IQueryable<Company> ApplySecurity(IQueryable<Company> source, AccessTypes permissionType)
        {
            if (!LogbookSession.Current.IsAuthenticated)
            {
                return new List<Company>().AsQueryable();
            }

            if (LogbookSession.Current.Role.IsDevice())
            {
                return source;
            }

            if (!LogbookSession.Current.Role.IsSiteAdmin())
            {
                // The session's company id is read once, before the filter is built, and the query
                // compares against that value.
                var companyId = LogbookSession.Current.CompanyId;

                return source.Where(each => each.CompanyId == companyId);
            }
            return source;
        }

        public int CompanyId { get; set; }
        public string Name { get; set; }
        public bool IdentityVerified { get; set; }
        public int SupportLevels { get; set; }

        [Secure(false)]
        public string TemporaryPassword { get; set; }

        public bool HasSupport { get; set; }
        public bool DisableAddOffices { get; set; }
        public bool ExportFuelTaxRecords { get; set; }
        public Customer Customer { get; set; }
        public int? CustomerId { get; set; }
        public InvoiceOwner InvoiceOwner { get; set; }
        public int? InvoiceOwnerId { get; set; }
        public VehicleOwner VehicleOwner { get; set; }
        public int? VehicleOwnerId { get; set; }
        public Seller Seller { get; set; }
        public int? SellerId { get; set; }
        public MultidayBasis MultidayBasis { get; set; }
        public string DefaultJurisdiction { get; set; }
        public List<Office> Offices { get; set; }
        public List<Region> Regions { get; set; }
        public List<CompanyAuthority> Authorities { get; set; }

        public string GetSellerName()
        {
            // Joins the authority value and the company name, for example "ABC - Acme"; with no
            // authority the result begins with " - ".
            return GetAuthority() + " - " + Name;    
        }
        
        public Office GetPrimaryOffice()
        {
            // Prefers the first office flagged primary, falls back to the first office of any
            // kind, and returns null when the list is empty.
            return Offices.FirstOrDefault(each => each.IsPrimary) ?? Offices.FirstOrDefault();
        }

        public Address GetPrimaryAddress()
        {
            var office = GetPrimaryOffice();

            if (office != null)
            {
                return office.Address;
            }

            return null;
        }

        public string GetAuthority()
        {
            var authority = GetCompanyAuthority();

            if (authority == null)
            {
                return string.Empty;
            }

            // Assumes the Authority navigation property of the first CompanyAuthority is loaded;
            // only a missing CompanyAuthority is checked for.
            return authority.Authority.Value;
        }

        public CompanyAuthority GetCompanyAuthority()
        {
            // Only the first entry is used, so the order of Authorities decides which authority
            // GetAuthority and GetPublicNumber report.
            return Authorities.FirstOrDefault();
        }

        public string GetPublicNumber()
        {
            var authority = GetCompanyAuthority();

            if (authority == null)
            {
                return string.Empty;
            }

            return authority.PublicNumber;
        }
    }
}
