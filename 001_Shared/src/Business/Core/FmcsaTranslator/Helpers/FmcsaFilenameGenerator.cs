using System;
using System.Globalization;
using System.Linq;

namespace Eclipse.Logbook.Core.FmcsaTranslator.Helpers
{
    /// <summary>
    /// The ELD output file name standard (49 CFR 395 subpart B appendix A, section 4.8.2.2).
    /// </summary>
    public static class FmcsaFilenameGenerator
    {
        /// <summary>
        /// Builds the 25-character name: five letters of the last name (padded with '_'), the last two characters of the
        /// driver's license number, the sum of its digits (two digits), the date MMDDYY, '-', and nine characters of uniqueness.
        /// </summary>
        /// <param name="lastName">Driver's last name.</param>
        /// <param name="licenseNo">Driver's license number.</param>
        /// <param name="timestamp">The date the file is created.</param>
        /// <param name="uniqueness">Up to nine digits or letters that tell apart files of the same day, ex. 0904.</param>
        /// <returns>The file name, with the extension .csv.</returns>
        public static string Generate(string lastName, string licenseNo, DateTime timestamp, string uniqueness)
        {
            var name = new string((lastName ?? "").Where(char.IsLetter).Take(5).ToArray()).PadRight(5, '_');
            var license = new string((licenseNo ?? "").Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant().PadLeft(2, '0');
            var digitSum = license.Where(char.IsDigit).Sum(c => c - '0') % 100;
            var unique = new string((uniqueness ?? "").Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant().PadLeft(9, '0');

            return name
                + license.Substring(license.Length - 2)
                + digitSum.ToString("00", CultureInfo.InvariantCulture)
                + timestamp.ToString("MMddyy", CultureInfo.InvariantCulture)
                + "-"
                + unique.Substring(unique.Length - 9)
                + ".csv";
        }
    }
}
