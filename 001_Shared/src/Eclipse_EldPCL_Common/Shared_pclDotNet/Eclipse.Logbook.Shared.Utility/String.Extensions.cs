using System;
using System.Globalization;
using System.Text;

namespace Eclipse.Logbook.Shared.Utility
{
    /// <summary>
    /// Contains extension methods for String.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Takes a Safe-String and converts it into a DateTime format.
        /// </summary>
        /// <param name="input">Safe-String containing date info.</param>        
        public static DateTime ToDateTime(this string input)
        {
            // Parses with the current culture and throws on input it cannot read.
            return DateTime.Parse(input);
        }

        /// <summary>
        /// Takes a Safe-String and converts it into a numeric format.
        /// </summary>
        /// <param name="input">Safe-String containing numeric info.</param>        
        public static int ToInt(this string input)
        {
            // Null or unparsable input gives 0, the same as "0".
            var result = 0;
            Int32.TryParse(input, out result);
            return result;
        }

        /// <summary>
        /// Inserts spaces before capital letters.
        /// </summary>
        /// <param name="text">Input string.</param>        
        public static string AddSpacesBeforeCapitals(this string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return string.Empty;

            // Doubling the length covers the case of a space before every character.
            var sbText = new StringBuilder(text.Length * 2);

            sbText.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                // No space is added where one already precedes, e.g. "DutyChange" becomes "Duty
                // Change" and "ABC" becomes "A B C".
                if (char.IsUpper(text[i]) && (text[i - 1] != ' '))
                    sbText.Append(' ');
                
                sbText.Append(text[i]);
            }

            return sbText.ToString();
        }

        public static uint? TryParseHex(this string value)
        {
            uint result;
            // HexNumber takes no "0x" prefix. Values above FFFFFFFF give null.
            var success = uint.TryParse(value, System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result);
            return success ? result : null;
        }

        public static double ToDouble(this string value)
        {
            return value.As<double>();
        }

        public static byte[] ToBytes(this string input)
        {
            // No byte-order mark is written.
            return new UTF8Encoding(false).GetBytes(input);
        }
    }
}
