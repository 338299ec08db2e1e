/*
 * Describes the result of a card charge: ids, card, amount, currency, description, capture and
 * paid flags, creation time and an error message.
 */
using System;

namespace Eclipse.Logbook.Application.Models.Accounting
{
	public class ChargeResponse
	{
		public string Id { get; set; }

		public CreditCard CreditCard { get; set; }

		public decimal Amount { get; set; }

		public bool? Captured { get; set; }

		public string CustomerId { get; set; }

		public string Currency { get; set; }

		public string Description { get; set; }

		public bool Paid { get; set; }

		public DateTime CreatedDate { get; set; }

		public string ErrorMessage { get; set; }

		/// <summary>
		/// Builds a result where only ErrorMessage is set, so Amount is zero, Paid is false and
		/// Captured and CreditCard are null.
		/// </summary>
		public static ChargeResponse Error(string message)
		{
			return new ChargeResponse
			{
				ErrorMessage = message
			};
		}
	}
}
