/*
 * Converts loosely typed values to a requested type. Every method funnels into To<T>, and the
 * wrappers differ only in how a failure shows up: as default(T), as a caller-given fallback, or as
 * false with an out value.
 */
using System;
using System.Globalization;

namespace Eclipse.Logbook.Types
{
	/// <summary>
	/// Helpers to convert loosely typed values into the requested type
	/// </summary>
	public static class ConvertExtensions
	{
		public static T TryParse<T>(this object obj)
		{
			try
			{
				return To<T>(obj);
			}
			catch
			{
				return default(T);
			}
		}

		/// <summary>
		/// Converts using the invariant culture, an empty string gives the default value
		/// </summary>
		public static T To<T>(this object obj)
		{
			if (obj is string && string.IsNullOrEmpty((string)obj))
				return default(T);

			// Uses the invariant culture, so "12.5" becomes 12.5 on any device; "abc" converted to
			// int throws FormatException, which the catching wrappers turn into their fallback.
			return (T)Convert.ChangeType(obj, typeof(T), CultureInfo.InvariantCulture);
		}

		public static T To<T>(this object obj, T defaultValue)
		{
			try
			{
				return To<T>(obj);
			}
			catch
			{
				return defaultValue;
			}
		}

		/// <summary>
		/// Returns true for an empty string as well, because To&lt;T&gt; yields default(T) there
		/// without throwing; false comes only from an exception.
		/// </summary>
		public static bool To<T>(this object obj, T defaultValue, out T newObj)
		{
			try
			{
				newObj = To<T>(obj);
				return true;
			}
			catch
			{
				newObj = defaultValue;
				return false;
			}
		}

		public static bool To<T>(this object obj, out T newObj)
		{
			try
			{
				newObj = To<T>(obj);
				return true;
			}
			catch
			{
				newObj = default(T);
				return false;
			}
		}

		public static T ToOrDefault<T>(this object obj)
		{
			try
			{
				return To<T>(obj);
			}
			catch
			{
				return default(T);
			}
		}

		public static T ToOrNull<T>(this object obj) where T : class
		{
			try
			{
				return To<T>(obj);
			}
			catch
			{
				return default(T);
			}
		}

		public static bool ToOrNull<T>(this object obj, out T newObj) where T : class
		{
			try
			{
				newObj = To<T>(obj);
				return true;
			}
			catch
			{
				newObj = default(T);
				return false;
			}
		}
	}
}
