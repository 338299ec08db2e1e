/*
 * Narrows device trail queries. ApplySecurity limits them by the current session, and the
 * extensions filter by person, employee number or vehicle number. The person and employee filters
 * match a trail only when a joining of that person to the trail's vehicle covered the trail's
 * event time.
 */
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Entities
{
	public partial class DeviceTrail
	{
		/// <summary>
		/// A device sees every trail; a user those of the vehicles owned by him or his company.
		/// </summary>
		public IQueryable<DeviceTrail> ApplySecurity(IQueryable<DeviceTrail> source, AccessTypes permissionType)
		{
			var session = LogbookSession.Current;
			if (!session.IsAuthenticated)
			{
				// An unauthenticated session gets an empty result, not the whole source.
				return new List<DeviceTrail>().AsQueryable();
			}

			if (session.Role.IsDevice())
			{
				return source;
			}

			var personVehicleOwnerId = session.VehicleOwnerId;
			var companyVehicleOwnerId = session.CompanyVehicleOwnerId;

			return source.Where(each => each.TrackedVehicle.Vehicle.VehicleOwnerId == personVehicleOwnerId || each.TrackedVehicle.Vehicle.VehicleOwnerId == companyVehicleOwnerId);
		}
	}

	public static class DeviceTrailQueryExtensions
	{
		/// <summary>
		/// The trails of the vehicles the person was joined to when they were recorded.
		/// </summary>
		public static IQueryable<DeviceTrail> ByPerson(this IQueryable<DeviceTrail> query, int personId)
		{
			// A join covers the event when it started at or before the event and either has no
			// finish or finished at or after it; both ends are inclusive.
			return query.Where(each => each.TrackedVehicle.Vehicle.Persons.Any(person => person.PersonId == personId
				&& person.StartUtc <= each.EventUtc && (person.FinishUtc == null || person.FinishUtc >= each.EventUtc)));
		}

		public static IQueryable<DeviceTrail> ByEmployeeNumber(this IQueryable<DeviceTrail> query, string employeeNumber)
		{
			// Any employment of the joined person with that number counts, with no check on its
			// dates.
			return query.Where(each => each.TrackedVehicle.Vehicle.Persons.Any(person => person.Person.Employers.Any(employment => employment.EmployeeNumber == employeeNumber)
				&& person.StartUtc <= each.EventUtc && (person.FinishUtc == null || person.FinishUtc >= each.EventUtc)));
		}

		public static IQueryable<DeviceTrail> ByVehicleNumber(this IQueryable<DeviceTrail> query, string vehicleNumber)
		{
			return query.Where(each => each.TrackedVehicle.Vehicle.Number == vehicleNumber);
		}
	}
}
