/*
 * Builds server endpoint addresses from a fixed default base or a non-empty override, recomputing
 * each one on every read so a new override applies at once.
 */
using System;

namespace Eclipse.Logbook.Data
{
    public static class MasterServer
    {
        private static string realServerUrl = "https://fleet-server.example/";
        private static string _overrideServerUrl =  null;
        public static string ServerUrl => string.IsNullOrEmpty(OverrideServerUrl) ? realServerUrl : OverrideServerUrl;
        public static string OverrideServerUrl {
            get => _overrideServerUrl;
            set
            {
                _overrideServerUrl = value;
                // A trailing slash is added so endpoint paths join cleanly: an override "X"
                // becomes "X/", making FluxUploadUrl "X/API/Flux"; null or empty falls back to the
                // default.
                if (!string.IsNullOrEmpty(_overrideServerUrl) && !_overrideServerUrl.EndsWith("/"))
                    _overrideServerUrl += "/";
            }
        }
        public static string FluxUploadUrl => ServerUrl + @"API/Flux";
        public static string GetCrewUrl => ServerUrl + @"Fleet/GetCrew";
        public static string JoinTruckUrl => ServerUrl + @"Fleet/JoinVehicle";
        public static string ReleaseTruckUrl => ServerUrl + @"Fleet/ReleaseVehicle";
        public static string TempFluxParseUrl => ServerUrl + @"Fleet/LiteParseFluxFile";
    }
}
