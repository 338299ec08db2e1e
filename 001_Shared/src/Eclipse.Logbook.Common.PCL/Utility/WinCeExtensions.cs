/*
 * Treats null, empty and whitespace-only strings all as empty, by trimming before the framework
 * check.
 */
using System;


namespace Eclipse.Logbook.Types.Utility
{
	public static class WinCeExtensions
	{

		public static bool IsNullOrEmpty(this string input)
		{
			if (input != null)
			{
				input = input.Trim();
			}
			return string.IsNullOrEmpty(input);
		}
	}
}
