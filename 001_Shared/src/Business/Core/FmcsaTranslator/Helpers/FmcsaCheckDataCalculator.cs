using System;
using System.Collections.Generic;
using System.Globalization;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Helpers
{
    /// <summary>
    /// The data check values of the ELD rule (49 CFR 395 subpart B appendix A, section 4.4.5).
    /// </summary>
    public static class FmcsaCheckDataCalculator
    {
        private const int EventDataCheckXor = 0xC3;
        private const int LineDataCheckXor = 0x96;
        private const int FileDataCheckXor = 0x969C;

        /// <summary>
        /// Line data check value (4.4.5.2): the Table 3 values of every character of the line summed,
        /// the lower byte rotated left three times and XORed with 96, as two hexadecimal characters.
        /// </summary>
        /// <param name="line">The line without its line data check value.</param>
        public static string CalculateLineCheckValue(string line)
        {
            return (RotateLeftThree(Sum(line)) ^ LineDataCheckXor).ToString("X2");
        }

        /// <summary>
        /// Event data check value (4.4.5.1): as the line check value over the event's type, code, date, time,
        /// vehicle miles, engine hours, latitude, longitude, CMV power unit number and ELD username, XORed with C3.
        /// </summary>
        public static string CalculateEventCheckValue(params string[] elements)
        {
            return (RotateLeftThree(Sum(string.Concat(elements))) ^ EventDataCheckXor).ToString("X2");
        }

        /// <summary>
        /// File data check value (4.4.5.3): the line data check values of the file summed, each byte of the lower
        /// 16 bits rotated left three times and the result XORed with 969C, as four hexadecimal characters.
        /// </summary>
        /// <param name="lines">The lines of the file; section titles carry no line data check value and count nothing.</param>
        public static string CalculateFileCheckValue(List<string> lines)
        {
            var sum = 0;
            foreach (var line in lines)
            {
                var comma = line.LastIndexOf(',');
                if (comma < 0)
                {
                    continue;
                }
                sum += int.Parse(line.Substring(comma + 1).Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            var rotated = (RotateLeftThree(sum >> 8) << 8) | RotateLeftThree(sum);
            return (rotated ^ FileDataCheckXor).ToString("X4");
        }

        /// <summary>
        /// Table 3: '1'-'9' count 1-9, 'A'-'Z' 17-42, 'a'-'z' 49-74 (the ASCII code less 48); every other character counts 0.
        /// </summary>
        private static int Sum(string text)
        {
            var sum = 0;
            foreach (var c in text ?? "")
            {
                if ((c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z'))
                {
                    sum += c - 48;
                }
            }
            return sum;
        }

        private static int RotateLeftThree(int value)
        {
            var b = value & 0xFF;
            return ((b << 3) | (b >> 5)) & 0xFF;
        }
    }
}
