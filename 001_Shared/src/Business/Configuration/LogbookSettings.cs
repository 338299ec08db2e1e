namespace Eclipse.Logbook.Configuration
{
    /// <summary>
    /// The app's keys; the real values are the product's secrets and are set by the platform.
    /// </summary>
    public static class LogbookSettings
    {
        public static string PrivateClientKey { get; set; } = "PRIVATE_CLIENT_KEY_PLACEHOLDER";

        public static string UiPrivateKey { get; set; } = "UI_PRIVATE_KEY_PLACEHOLDER";

        /// <summary>
        /// The title a new employment gets.
        /// </summary>
        public const string DefaultEmploymentTitle = "Driver";

        /// <summary>
        /// A truck number fills one 10-character column of a flux line.
        /// </summary>
        public const int MaxVehicleNumberLength = 10;

        public static string FormattedEmployeeNumber(string employeeNumber)
        {
            return string.IsNullOrEmpty(employeeNumber) ? string.Empty : employeeNumber.Trim().ToUpper();
        }
    }
}
