namespace Eclipse.Logbook.Configuration
{
    /// <summary>
    /// The app's keys; the real values are the product's secrets and are set by the platform.
    /// </summary>
    public static class LogbookSettings
    {
        public static string PrivateClientKey { get; set; } = "PRIVATE_CLIENT_KEY_PLACEHOLDER";

        public static string UiPrivateKey { get; set; } = "UI_PRIVATE_KEY_PLACEHOLDER";
    }
}
