/*
 * Filters offices by one company id.
 */
namespace Eclipse.Logbook.Application.Models.Companies
{
	public class OfficeCriteria
	{
		public int CompanyId { get; set; }
	}
}
