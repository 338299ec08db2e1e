using System.Collections.Generic;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// Helper class for things like ComboBox Data Sources or for list assignment
	/// </summary>
	public static class CompanyAuthorities
	{
		private static readonly string[] list = new[] { "US DOT", "CVOR" };

		/// <summary>
		/// Common Array to be used with things like "DataSource" on a list or combobox
		/// </summary>
		/// <returns>An array containing strings of index positions to multiple other arrays</returns>
		public static string[] ToArrayList()
		{
			// This hands out the shared array itself, not a copy. Callers must not write into it,
			// or IndexOf and ValueOf change for everyone.
			return list;
		}

		/// <summary>
		/// Reverse find of your ValueOf function, returns the int index position if found
		/// </summary>
		/// <returns>Found index position</returns>
		public static int IndexOf(string item)
		{
			// Returns -1 when item is not in the list. The match is exact and case-sensitive.
			return new List<string>(list).IndexOf(item);
		}

		/// <summary>
		/// Gets sub-array value you request
		/// </summary>
		/// <returns>The requested sub-array string</returns>
		public static string ValueOf(int index)
		{
			// An index outside 0..Length-1 throws IndexOutOfRangeException.
			return list[index];
		}
	}	
}
