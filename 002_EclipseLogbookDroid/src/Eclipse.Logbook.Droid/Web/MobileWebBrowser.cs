namespace Eclipse.Logbook.Web
{
    /// <summary>
    /// The browser web pages are shown in unless told otherwise.
    /// </summary>
    public static class MobileWebBrowser
    {
        /// <summary>
        /// This stays null until SetDefaultSettings is called; the last call wins.
        /// </summary>
        public static MobileWebSettings Settings { get; private set; }

        public static void SetDefaultSettings(MobileWebSettings settings)
        {
            Settings = settings;
        }
    }

    public class MobileWebSettings
    {
        public DroidWebBrowser DefaultBrowser { get; set; }
    }
}
