/*
 * Query filters for vehicles, by number or by the owning company.
 */
using System.Linq;

using Eclipse.Logbook.Application.Models.Vehicles;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Shared.Interfaces;

namespace Eclipse.Logbook.Entities
{
    public static class VehicleExtensions
    {
        public static IQueryable<Vehicle> ByVehicleNumber(this IQueryable<Vehicle> query, string vehicleNumber)
        {
            return query.Where(each => each.Number == vehicleNumber);
        }

        public static IQueryable<Vehicle> ByCompany(this IQueryable<Vehicle> query, int companyId)
        {
            // The company's vehicles are gathered through its VehicleOwner as a subquery, and the
            // filter keeps only query rows found in it, so the whole check stays one deferred
            // query.
            var companyVehicles = DataStore.Get<Company>().Where(each => each.CompanyId == companyId).SelectMany(each => each.VehicleOwner.Vehicles);
            return query.Where(vehicle => companyVehicles.Any(each => each == vehicle));
        }
    }
}
