/*
 * Holds two decimal amounts, one available and one pending, as a plain balance.
 */
namespace Eclipse.Logbook.Application.Models.Accounting
{
	public class AccountingBalance
	{
		public decimal Available { get; set; }

		public decimal Pending { get; set; }
	}
}
