namespace Eclipse.Logbook.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for null, empty or blank.
        /// </summary>
        public static bool IsNull(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }
    }
}
