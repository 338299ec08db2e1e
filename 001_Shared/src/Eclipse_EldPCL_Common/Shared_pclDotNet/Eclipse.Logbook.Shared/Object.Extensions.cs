/*
 * Lenient value conversion plus JSON serialization helpers. As<T> returns default on null input,
 * casts directly when the value is already T, maps common yes/no words for string-to-bool, and
 * parses decimal, double and int from the value's text. It falls back to default(T) instead of
 * throwing. The two serializers differ only in reference preservation.
 */
using System;
using Newtonsoft.Json;

namespace Eclipse.Logbook.Shared.Utility
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Convert's the value changing the type if needed. Works with primitives
        /// </summary>
        public static T As<T>(this object obj)
        {
            if (obj == null)
                return default(T);
            if (obj is T)
                return (T) obj;

            // Matching ignores case via ToLower. Other strings, such as "y", fall through to the
            // final cast, which throws and is caught, giving false.
            if (typeof (T) == typeof (bool) && obj is string)
            {
                switch (obj.ToString().ToLower())
                {
                    case "1":
                    case "true":
                    case "yes":
                        return true.Box<T>();
                    case "0":
                    case "false":
                    case "no":
                        return false.Box<T>();
                }
            }

            try
            {

                if (typeof (T) == typeof (decimal))
                {
                    decimal value = 0;
                    // Decimal and int parsing use the current culture. Double parsing uses
                    // invariant culture with thousands separators, so "1,234.5".As<double>() gives
                    // 1234.5.
                    if (decimal.TryParse(obj.ToString(), out value))
                        return value.Box<T>();
                    return default(T);
                }

                if (typeof (T) == typeof (double))
                {
                    double value = 0;
                    if (double.TryParse(obj.ToString(), System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out value))
                        return value.Box<T>();
                    return default(T);
                }

                if (typeof (T) == typeof (int))
                {
                    int value = 0;
                    if (int.TryParse(obj.ToString(), out value))
                        return value.Box<T>();
                    return default(T);
                }

                // Other targets get only a direct cast. For example, "5".As<long>() throws
                // InvalidCastException here, which is caught and gives 0.
                return (T) obj;
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        private static T Box<T>(this object obj)
        {
            // The unboxing cast works because callers only use it after checking that T is exactly
            // the boxed value's type.
            return (T) obj;
        }


        public static string ShallowSerialize(this object instance)
        {
            // ReferenceLoopHandling.Ignore skips properties that point back into an object already
            // being written, so cyclic graphs serialize without an error.
            return JsonConvert.SerializeObject(instance, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, Formatting = Formatting.Indented });
        }
        public static string DeepSerialize(this object instance)
        {
            // PreserveReferencesHandling.All adds $id/$ref metadata, so each shared or cyclic
            // object is written once and referenced afterwards.
            return JsonConvert.SerializeObject(instance, new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore, Formatting = Formatting.Indented, PreserveReferencesHandling = PreserveReferencesHandling.All });
        }
    }
}
