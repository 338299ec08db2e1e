/*
 * Groups a person's entities and values: login, employment, address, company, primary and current
 * offices, phones and driver's license.
 */
using Eclipse.Logbook.Entities;

namespace Eclipse.Logbook.Application.Models.Persons
{
    public class PersonDataModel
    {
        public Person Person { get; set; }
        public Entities.Login Login { get; set; }
        public Employment Employer { get; set; }
        public Address Address { get; set; }
        public string HomePhone { get; set; }
        public string CellPhone { get; set; }
        public Company Company { get; set; }
        public Office PrimaryOffice { get; set; }
        public Office Office { get; set; }
        public string DriversLicenseState { get; set; }
        public string DriversLicenseNumber { get; set; }
    }
}
