namespace Eclipse.Logbook.Platform.Data
{
    /// <summary>
    /// A point and the city nearest to it (LatLonToLocation).
    /// </summary>
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>
        /// double.MaxValue during the search; 0 with "???" names if no city was found.
        /// </summary>
        public double MilesFromNearestCity { get; set; }
        public string NearestCity { get; set; }
        public string NearestState { get; set; }
        public string CityFipsCode { get; set; }
        public string Bearing { get; set; }
    }
}
