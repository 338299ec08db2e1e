/*
 * Holds the string keys that name logging categories, one for each area such as startup, timers,
 * sign-in and database.
 */
namespace Eclipse.Plugin.Logging
{
    public static class LoggerConstants
    {
        public const string General = "";

        public const string Startup = "startup";

        public const string Timers = "timers";

        public const string Communication = "comm";

        public const string SignIn = "signin";

        public const string Activate = "activate";

        public const string Timeline = "timeline";

        public const string Database = "database";

        public const string Harmonize = "harmonize";
        
        /// <summary>
        /// These are const, so each value is copied into callers at build time and changing one
        /// needs those callers rebuilt.
        /// </summary>
        public const string RodsOutput = "rods";
    }
}
