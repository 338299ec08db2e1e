/*
 * Creates analytics linked to saved documents and filters analytic queries by type and date range.
 * Create adds the analytic to DataStore first, then adds a DocumentAnalytic that points at both.
 * Finally it appends that link to the document's Analytics collection, so document.Analytics must
 * be non-null. Value starts at 0 and LastUpdate at null.
 */
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Enumerations;
using Eclipse.Logbook.Extensions;
using System;
using System.Linq;

namespace Eclipse.Logbook.Entities
{
	public class Analytic
	{
		public static Analytic Create(SavedFile document, AnalyticTypes type)
		{
			Analytic analytic = DataStore.Add
				(new Analytic()
				{
					Type = type,
					StartDate = DateTime.UtcNow,
					EndDate = DateTime.UtcNow.FirstOfNextMonth()
				})
				;

			DocumentAnalytic documentAnalytic = DataStore.Add
				(new DocumentAnalytic()
				{
					Analytic = analytic,
					SavedFile = document
				})
				;

			document.Analytics.Add(documentAnalytic);

			return analytic;
		}

		public int AnalyticId { get; set; }

		public AnalyticTypes Type { get; set; }
		public int Value { get; set; }
		public DateTime? LastUpdate { get; set; }

		public DateTime StartDate { get; set; }
		public DateTime? EndDate { get; set; }
	}

	public static class AnalyticExtensions
	{
		public static int GetTotalViews(this IQueryable<Analytic> query)
		{
			return query.Sum(each => each.Value);
		}

		public static IQueryable<Analytic> ByType(this IQueryable<Analytic> query, AnalyticTypes type)
		{
			return query.Where(each => each.Type == type);
		}

		public static IQueryable<Analytic> ByDateRange(this IQueryable<Analytic> query, DateTime startDate, DateTime endDate)
		{
			// Keeps analytics that start on or after startDate and either have no end or end on or
			// before endDate. StartDate is not checked against endDate.
			return query.Where(each => each.StartDate >= startDate && (each.EndDate == null || each.EndDate <= endDate));
		}
	}
}
