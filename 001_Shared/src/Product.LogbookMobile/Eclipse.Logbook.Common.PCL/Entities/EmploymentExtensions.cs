/*
 * Composable filters on Employment queries by employee number, person, company, region or date,
 * plus a projection to the office address timezone.
 */
using System;
using System.Linq.Expressions;
using System.Linq;

namespace Eclipse.Logbook.Entities
{
	public static class EmploymentExtensions
	{
		public static IQueryable<Employment> ByEmployeeNumber(this IQueryable<Employment> query, string employeeNumber)
		{
			return query.Where(each => each.EmployeeNumber == employeeNumber);
		}
		
		public static IQueryable<Employment> ByPerson(this IQueryable<Employment> query, int personId)
		{
			return query.Where(each => each.EmployeePersonId == personId);
		}
		
		public static IQueryable<Employment> ByCompany(this IQueryable<Employment> query, int companyId)
		{
			return query.Where(each => each.Office.CompanyId == companyId);
		}
		
		public static IQueryable<Employment> ByRegion(this IQueryable<Employment> query, int regionId)
		{
			return query.Where(each => each.Office.RegionId == regionId);
		}
		
		public static IQueryable<Employment> ByDate(this IQueryable<Employment> query, DateTime date)
		{
			// Start and Finish are both inclusive, and a null Finish means open-ended. Any date d
			// with Start <= d <= Finish matches, including Start and Finish themselves.
			return query.Where(each => each.Start <= date && (each.Finish == null || each.Finish >= date));
		}
		
		public static IQueryable<string> GetTimezone(this IQueryable<Employment> query)
		{
			// Yields one timezone string per employment row, keeping duplicates.
			return query.Select(each => each.Office.Address.Timezone);
		}
	}
}
