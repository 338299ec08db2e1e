using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Core.FmcsaTranslator.Helpers;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Extensions
{
    public static class FmcsaStringExtensions
    {
        /// <summary>
        /// The lines of an ELD output file as one text, each line ended by a carriage return and line feed.
        /// </summary>
        public static string ToFlattenedString(this List<string> lines)
        {
            return string.Concat(lines.Select(line => line + "\r\n"));
        }

        /// <summary>
        /// Joins the fields of one line with commas; a comma or line break inside a field becomes a semicolon (4.8.2.1(b)(3)).
        /// </summary>
        public static string JoinFields(params object[] fields)
        {
            return string.Join(",", fields.Select(field => (field ?? "").ToString().Replace(',', ';').Replace('\r', ';').Replace('\n', ';')));
        }

        /// <summary>
        /// The line followed by its line data check value.
        /// </summary>
        public static string WithLineDataCheck(this string line)
        {
            return line + "," + FmcsaCheckDataCalculator.CalculateLineCheckValue(line);
        }
    }
}
