/*
 * Settable flags and identifiers describing one data load request. No defaults are assigned, so
 * unset values stay false, zero or null.
 */
namespace Eclipse.Logbook.Application.Services.Domain
{
    public class DataLoadOptions
    {
        public bool ShouldForceReload { get; set; }
        public bool ShouldSyncWithScout { get; set; }
        public string TriggeredBy { get; set;}
        public int LoadDataForDriverGlobalId { get; set; }
        public string ActiveTractor  { get; set; }
        public string LoadSessionId { get; set; }
        public bool LoadUnidentifiedDriverProfile { get; set; }
    }
}
