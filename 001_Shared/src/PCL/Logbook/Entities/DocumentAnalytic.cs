/*
 * Links a saved file to an analytic record.
 */
using Eclipse.Logbook.Data;

namespace Eclipse.Logbook.Entities
{
	public class DocumentAnalytic
	{
		public int DocumentAnalyticId { get; set; }

		public SavedFile SavedFile { get; set; }

		public Analytic Analytic { get; set; }
	}
}
