/*
 * The production server base address and the relative service route, both held as constants.
 */
namespace Eclipse.Logbook.Shared
{
    public static class LogbookConfig
    {
        public const string LogbookProductionServerUrl = "http://production-host.example/";

        public const string LogbookServiceRoute = "service/";
    }
}
