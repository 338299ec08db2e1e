/*
 * Holds a postal address, infers a country from postal code length, and tests blankness or renders
 * two HTML lines.
 */
using Eclipse.Logbook.Shared.Interfaces;

namespace Eclipse.Logbook.Entities
{
	public partial class Address : IAddress
	{
		public int AddressId { get; set; }

		public string Type { get; set; }

		public string AddressLine1 { get; set; }
		public string AddressLine2 { get; set; }

		public string City { get; set; }
		public string State { get; set; }

		public string PostalCode { get; set; }
		public string Country
		{
			get
			{
				// Null counts as length 0; "12345-6789" (10) yields USA, "K1A 0B6" (7) Canada,
				// other lengths an empty string.
				int length = PostalCode == null ? 0 : PostalCode.Length;

				if (length == 5 || length == 10) return "USA";
				if (length == 6 || length == 7) return "Canada";

				return string.Empty;
			}
		}

		public bool IsEmpty()
		{
			// Concatenating nulls gives "", so this is true only when all five parts are null or
			// empty.
			return string.IsNullOrEmpty(AddressLine1 + AddressLine2 + City + State + PostalCode);
		}

		public string Timezone { get; set; }

		public string GetFullAddress()
		{
			return AddressLine1 + "<br>" + City + ", " + State + " " + PostalCode;
		}
	}
}
