/*
 * Links a customer id, email and description to a source id and its card.
 */
namespace Eclipse.Logbook.Application.Models.Accounting
{
	public class CustomerRecord
	{
		public string Id { get; set; }

		public string Email { get; set; }

		public string Description { get; set; }

		public string SourceId { get; set; }

		public CreditCard CreditCard { get; set; }
	}
}
