/*
 * Region groups a company's offices under a name that starts as the localized default region name.
 */
namespace Eclipse.Logbook.Entities
{
    using Eclipse.Logbook.Configuration;
    using Eclipse.Logbook.Shared.Interfaces;
    using System.Collections.Generic;

    public class Region : IRegion
    {
        public Region()
        {
            Offices = new List<Office>();
            Name = LogbookLocalization.DefaultRegionName;
        }

        /// <summary>
        /// Links both sides of the relation: it sets Company and CompanyId and adds itself to
        /// company.Regions, so that list must already exist.
        /// </summary>
        public Region(Company company)
            : this()
        {
            Company = company;
            Company.Regions.Add(this);
            CompanyId = company.CompanyId;
        }

        public int RegionId { get; set; }
        public string Name { get; set; }
        public Company Company { get; set; }
        public int CompanyId { get; set; }
        public List<Office> Offices { get; set; }
    }
}
