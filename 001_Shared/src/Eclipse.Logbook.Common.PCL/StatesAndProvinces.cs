/*
 * Supplies a fixed list of North American states and provinces for pickers. Positions in this list
 * are the shared key between ValueOf and IndexOfAbbreviation. A picker can store an index and turn
 * it back into an entry, or find the index of a stored abbreviation.
 */
using System.Collections.Generic;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// The states and provinces of North America, for spinners and lists (like CompanyAuthorities)
	/// </summary>
	public static class StatesAndProvinces
	{
		/// <summary>
		/// Holds 64 entries: 51 US entries, District of Columbia included, followed by 13 Canadian
		/// ones. Indexes depend on this order: "AL" is 0, "DC" is 8 and "AB" is 51. Inserting or
		/// reordering entries shifts every index after the change.
		/// </summary>
		private static readonly List<StateOrProvince> list = new List<StateOrProvince>
		{
			new StateOrProvince("AL", "Alabama"),
			new StateOrProvince("AK", "Alaska"),
			new StateOrProvince("AZ", "Arizona"),
			new StateOrProvince("AR", "Arkansas"),
			new StateOrProvince("CA", "California"),
			new StateOrProvince("CO", "Colorado"),
			new StateOrProvince("CT", "Connecticut"),
			new StateOrProvince("DE", "Delaware"),
			new StateOrProvince("DC", "District of Columbia"),
			new StateOrProvince("FL", "Florida"),
			new StateOrProvince("GA", "Georgia"),
			new StateOrProvince("HI", "Hawaii"),
			new StateOrProvince("ID", "Idaho"),
			new StateOrProvince("IL", "Illinois"),
			new StateOrProvince("IN", "Indiana"),
			new StateOrProvince("IA", "Iowa"),
			new StateOrProvince("KS", "Kansas"),
			new StateOrProvince("KY", "Kentucky"),
			new StateOrProvince("LA", "Louisiana"),
			new StateOrProvince("ME", "Maine"),
			new StateOrProvince("MD", "Maryland"),
			new StateOrProvince("MA", "Massachusetts"),
			new StateOrProvince("MI", "Michigan"),
			new StateOrProvince("MN", "Minnesota"),
			new StateOrProvince("MS", "Mississippi"),
			new StateOrProvince("MO", "Missouri"),
			new StateOrProvince("MT", "Montana"),
			new StateOrProvince("NE", "Nebraska"),
			new StateOrProvince("NV", "Nevada"),
			new StateOrProvince("NH", "New Hampshire"),
			new StateOrProvince("NJ", "New Jersey"),
			new StateOrProvince("NM", "New Mexico"),
			new StateOrProvince("NY", "New York"),
			new StateOrProvince("NC", "North Carolina"),
			new StateOrProvince("ND", "North Dakota"),
			new StateOrProvince("OH", "Ohio"),
			new StateOrProvince("OK", "Oklahoma"),
			new StateOrProvince("OR", "Oregon"),
			new StateOrProvince("PA", "Pennsylvania"),
			new StateOrProvince("RI", "Rhode Island"),
			new StateOrProvince("SC", "South Carolina"),
			new StateOrProvince("SD", "South Dakota"),
			new StateOrProvince("TN", "Tennessee"),
			new StateOrProvince("TX", "Texas"),
			new StateOrProvince("UT", "Utah"),
			new StateOrProvince("VT", "Vermont"),
			new StateOrProvince("VA", "Virginia"),
			new StateOrProvince("WA", "Washington"),
			new StateOrProvince("WV", "West Virginia"),
			new StateOrProvince("WI", "Wisconsin"),
			new StateOrProvince("WY", "Wyoming"),
			new StateOrProvince("AB", "Alberta"),
			new StateOrProvince("BC", "British Columbia"),
			new StateOrProvince("MB", "Manitoba"),
			new StateOrProvince("NB", "New Brunswick"),
			new StateOrProvince("NL", "Newfoundland and Labrador"),
			new StateOrProvince("NS", "Nova Scotia"),
			new StateOrProvince("NT", "Northwest Territories"),
			new StateOrProvince("NU", "Nunavut"),
			new StateOrProvince("ON", "Ontario"),
			new StateOrProvince("PE", "Prince Edward Island"),
			new StateOrProvince("QC", "Quebec"),
			new StateOrProvince("SK", "Saskatchewan"),
			new StateOrProvince("YT", "Yukon"),
		};

		public static List<StateOrProvince> AllNorthAmerica
		{
			// Returns the shared list itself, not a copy, so any change a caller makes to it also
			// changes what ValueOf and IndexOfAbbreviation see.
			get { return list; }
		}

		/// <summary>
		/// Gets the state or province at an index of AllNorthAmerica
		/// </summary>
		public static StateOrProvince ValueOf(int index)
		{
			// Valid indexes run from 0 to 63; any other index throws ArgumentOutOfRangeException
			// from the list indexer.
			return list[index];
		}

		/// <summary>
		/// The index in AllNorthAmerica of an abbreviation such as "TX", or -1
		/// </summary>
		public static int IndexOfAbbreviation(string abbreviation)
		{
			// Uses exact, case-sensitive string equality, so "tx" or a null abbreviation gives -1.
			return list.FindIndex(s => s.Abbreviation == abbreviation);
		}
	}

	public class StateOrProvince
	{
		public StateOrProvince(string abbreviation, string name)
		{
			Abbreviation = abbreviation;
			Name = name;
		}

		/// <summary>
		/// Can be set only through the constructor.
		/// </summary>
		public string Abbreviation { get; private set; }

		public string Name { get; private set; }

		public override string ToString()
		{
			// Pickers and lists that display the object through ToString show the full name, not
			// the abbreviation.
			return Name;
		}
	}
}
