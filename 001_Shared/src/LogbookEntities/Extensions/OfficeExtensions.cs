using System;
using System.Linq;

namespace Eclipse.Logbook.Entities
{

	public static class OfficeExtensions
	{

		/// <summary>
		/// Applied/Filter by CompanyId using supplied value
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="companyId">Enter Primary Key of the Subject Entity Model to query</param>
		/// <returns>Query With predicate applied</returns>
		public static IQueryable<Office> ByCompany(this IQueryable<Office> query, int companyId)
		{
			// Same filter as Office.ApplySecurity but with an explicit id, so it can target a
			// company other than the session's.
			return query.Where(each => each.CompanyId == companyId);
		}

		/// <summary>
		/// Applied/Filter by CompanysOfficeCode
		/// </summary>
		/// <param name="query">The query.</param>
		/// <returns>Query With ByCompanysOfficeCode Predicate</returns>
		public static IQueryable<Office> ByHasOfficeCode(this IQueryable<Office> query)
		{
			// Keeps only offices whose own code is non-empty.
			return query.Where(each => each.CompanysOfficeCode.Length > 0);
		}



	}

}
