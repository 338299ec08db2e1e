
/*
 * Holds a card's last four digits, type and fingerprint, and shows a masked number built from
 * them.
 */
namespace Eclipse.Logbook.Application.Models.Accounting
{
	public class CreditCard
	{
		public string MaskedNumber
		{
			get
			{
				// Types starting with "American" or "Diner" get the shorter mask; e.g. type
				// "Other" with Last4 "1234" gives "****-****-****-1234". Type must not be null
				// here.
				return string.Format("{0}{1}", Type.StartsWith("American") || Type.StartsWith("Diner") ? "****-******-*" : "****-****-****-", Last4);
			}
		}

		public string Last4 { get; set; }

		public string Type { get; set; }

		public string Fingerprint { get; set; }

		public CreditCard()
		{
		}

		/// <summary>
		/// Fingerprint defaults to the empty string.
		/// </summary>
		public CreditCard(string last4, string type)
			: this(last4, type, string.Empty)
		{
		}

		public CreditCard(string last4, string type, string fingerprint)
		{
			Last4 = last4;
			Type = type;
			Fingerprint = fingerprint;
		}
	}
}
