/*
 * Generic conversion helpers built on Convert.ChangeType with invariant culture. The base To<T>
 * throws on failure. Every other overload wraps it in try/catch and falls back to a supplied
 * default, default(T) or null; the out variants also return a success flag.
 */
using System;
using System.Globalization;

namespace Eclipse.Logbook.Shared.Utility
{
    public static class ConvertExtensions
    {
        public static T To<T>(this object obj)
        {
            // Throws FormatException on bad text, OverflowException on out-of-range values (for
            // example "300".To<byte>()), and InvalidCastException for null to a value type or for
            // Nullable<T> targets.
            return (T)Convert.ChangeType(obj, typeof(T), CultureInfo.InvariantCulture);
        }

        public static T To<T>(this object obj, T defaultValue)
        {
            try
            {
                return obj.To<T>();
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// On failure the out value gets defaultValue and the method returns false, so callers can
        /// tell a real result that equals the default from a fallback.
        /// </summary>
        public static bool To<T>(this object obj, T defaultValue, out T newObj)
        {
            try
            {
                newObj = obj.To<T>();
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
                newObj = obj.To<T>();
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
                return obj.To<T>();
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// The class constraint allows a null fallback. Converting null itself succeeds and yields
        /// null.
        /// </summary>
        public static T ToOrNull<T>(this object obj) where T: class
        {
            try
            {
                return obj.To<T>();
            }
            catch
            {
                return null;
            }
        }
        public static bool ToOrNull<T>(this object obj, out T newObj) where T : class
        {
            try
            {
                newObj = obj.To<T>();
                return true;
            }
            catch
            {
                newObj = null;
                return false;
            }
        }
    }
}
