/*
 * Holds the server address and service route as compile-time string constants.
 */
namespace Eclipse.Logbook.Shared
{
    public static class LogbookConfig
    {
        /// <summary>
        /// Const values get copied into calling assemblies, so changing them means rebuilding those
        /// callers.
        /// </summary>
        public const string LogbookProductionServerUrl = "https://production-host.example/";

        public const string LogbookServiceRoute = "service/";
    }
}
