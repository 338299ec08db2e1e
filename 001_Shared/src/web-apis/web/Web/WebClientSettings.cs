namespace Eclipse.Logbook.Web
{
    /// <summary>
    /// How LogbookWebClient talks to a host. The presets return a new instance each time, since callers change Timeout.
    /// </summary>
    public class WebClientSettings
    {
        public WebClientSettings()
        {
            Timeout = 30000;
        }

        /// <summary>
        /// Milliseconds to wait for the answer.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Post the entity's properties as an HTML form (the Scout ELD's cmd.htm) instead of as JSON.
        /// </summary>
        public bool PostAsForm { get; set; }

        public static WebClientSettings ScoutSettings
        {
            get { return new WebClientSettings { Timeout = 10000, PostAsForm = true }; }
        }

        public static WebClientSettings LongRunningScoutSettings
        {
            get { return new WebClientSettings { Timeout = 60000, PostAsForm = true }; }
        }

        public static WebClientSettings SuperFastScoutSettings
        {
            get { return new WebClientSettings { Timeout = 1000, PostAsForm = true }; }
        }
    }
}
