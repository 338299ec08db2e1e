/*
 * Checks and parses "yyyy-MM-dd HH:mm:ss" timestamps by hand. FormatIsCorrect checks the length of
 * 19 and the separator positions; then each number is read from the offset of its token in
 * FormatString. IsSqlTimestamp turns any failure into false.
 */
using System;

namespace Eclipse.Logbook.Types.Utility
{
	public static class SqlDateTime
	{
		public static string DateDelimiter = "-";
		public static string TimeDelimiter = ":";
		public static string DateTimeSeparator = " ";
		
		/// <summary>
		/// Built once when the type initializes, so later changes to the delimiter fields affect
		/// the checks but not this string or its offsets.
		/// </summary>
		public static string FormatString = "yyyy" + DateDelimiter + "MM" + DateDelimiter + "dd" + DateTimeSeparator +
											"HH" + TimeDelimiter + "mm" + TimeDelimiter + "ss";

		public static bool IsSqlTimestamp(string sqlTimestamp)
		{
			try
			{
				// The minimum value, "0001-01-01 00:00:00", also returns false.
				return ToDateTime (sqlTimestamp) > DateTime.MinValue;
			}
			catch
			{
				return false;
			}
		}

		public static string ToString(DateTime timestamp)
		{
			return timestamp.ToString(FormatString);
		}

		static bool DateDelimitersAreCorrect(string sqlTimestamp)
		{
			return (	sqlTimestamp.Substring(4,1) == DateDelimiter && 
						sqlTimestamp.Substring(7,1) == DateDelimiter);
		}

		static bool TimeDelimetersAreCorrect(string sqlTimestamp)
		{
			return (	sqlTimestamp.Substring(13,1) == TimeDelimiter && 
					    sqlTimestamp.Substring(16,1) == TimeDelimiter);
		}

		static bool DateAndTimeSeparated(string sqlTimestamp)
		{
			return	sqlTimestamp.Substring(10,1) == DateTimeSeparator;
		}

		static bool FormatIsCorrect(string sqlTimestamp)
		{
			var returnValue = false;

			try
			{
				// Length is checked first so the fixed substring positions stay in range; null
				// input throws on Length and is caught as false.
				returnValue = 
					sqlTimestamp.Length == 19 &&
					DateAndTimeSeparated(sqlTimestamp) &&
					DateDelimitersAreCorrect(sqlTimestamp) && 
					TimeDelimetersAreCorrect(sqlTimestamp);
			}
			catch
			{
			}

			return returnValue;
		}

		static int NumericPart(string formatSection, string sqlTimestamp) 
		{
			// IndexOf is case-sensitive, so "MM" is found at offset 5 and "mm" at 14. Digits are
			// not checked beforehand: non-numeric fields throw from Convert, and out-of-range
			// values throw from the DateTime constructor.
			return Convert.ToInt16
				(
					sqlTimestamp.Substring(FormatString.IndexOf(formatSection),formatSection.Length)
				);	
		}
		
		public static DateTime ToDateTime(string sqlTimestamp)
		{
			if (FormatIsCorrect(sqlTimestamp) == false)
			{
				throw new FormatException(sqlTimestamp + " is not in the format yyyy-MM-dd HH:mm:ss");
			}

			return new DateTime
				(
					NumericPart("yyyy",sqlTimestamp),
					NumericPart("MM",sqlTimestamp),
					NumericPart("dd",sqlTimestamp),
					NumericPart("HH",sqlTimestamp),
					NumericPart("mm",sqlTimestamp),
					NumericPart("ss",sqlTimestamp)
				);	
		}

	}
}
