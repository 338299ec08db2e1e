/*
 * Converts DateTime values to and from the 14-digit yyyyMMddHHmmss text used in flux data.
 * FromFluxDate trims its input and returns null instead of throwing on text that does not match,
 * including null input.
 */
using System;
using System.Globalization;

namespace Eclipse.Logbook.Shared.Flux
{
    public static class FluxExtensions
    {
        public static DateTime? FromFluxDate(this string value)
        {
            try
            {
                return DateTime.ParseExact(value.Trim(), "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            }
            catch
            {
                return null;
            }
        }

        public static string ToFluxDate(this DateTime date)
        {
            return date.ToString("yyyyMMddHHmmss");
        }
    }
}
