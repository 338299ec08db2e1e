/*
 * Finds the city nearest to a latitude/longitude pair and the compass direction from that city,
 * keeping the whole city list in memory. Initialize parses the embedded CityList.txt once into
 * LocationMap, grouping cities into half-degree blocks with Int64 ids. GetLocation then searches
 * blocks in rings outward from the point's block, comparing haversine distances to every city in
 * each visited block. All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Types;
using SmartAssembly.Attributes;
using Eclipse.Logbook.Application;
using Newtonsoft.Json;

namespace Eclipse.Logbook.Platform.Data
{
    [DoNotObfuscate]
    [DoNotObfuscateType]
    public static class LatLonToLocationOld
    {
        /// <summary>
        /// Set true once Initialize has run LoadMap, even when LoadMap ended in its catch.
        /// </summary>
        public static bool IsLoaded = false;

        public static Dictionary<LatLonBlockId, List<City>> LocationMap = null;

        /// <summary>
        /// Guarded by LocationMap, which LoadMap assigns before reading, so a failed load is not
        /// retried.
        /// </summary>
        public static void Initialize()
        {
            if (LocationMap == null)
            {
                LoadMap();
                IsLoaded = true;
            }
        }

        /// <summary>
        /// Used as a dictionary key; default struct equality compares both fields.
        /// </summary>
        public struct LatLonBlockId
        {
            public Int64 LatitudeBlock;
            public Int64 LongitudeBlock;
        }

        private static double StripWidthInDegrees = 0.5;

        private static LatLonBlockId BlockId(City city)
        {
            return BlockId(city.Latitude, city.Longitude);
        }

        /// <summary>
        /// Convert.ToInt64 rounds to nearest with ties to even, so blocks are centered on multiples
        /// of 0.5 degrees. For example, latitude 40.3 gives 80.6, which is block 81. NaN maps to 0.
        /// </summary>
        private static LatLonBlockId BlockId(double lat, double lon)
        {
            return new LatLonBlockId
            {
                LatitudeBlock = double.IsNaN(lat) ? 0 : Convert.ToInt64(lat / StripWidthInDegrees),
                LongitudeBlock = double.IsNaN(lon) ? 0 : Convert.ToInt64(lon / StripWidthInDegrees)
            };
        }

        public class City
        {
            public string Name;
            public string StateAbbreviation;
            public double Latitude;
            public double Longitude;
            public string FipsCode;

            /// <summary>
            /// Splits on every comma into name, state, latitude, longitude and FIPS code, so fields
            /// cannot contain commas. The invariant culture makes a dot the decimal separator on
            /// any locale.
            /// </summary>
            public City(string cityFileLine)
            {
                var cityParts = cityFileLine.Split(',');
                Name = cityParts[0];
                StateAbbreviation = cityParts[1];
                Latitude = Convert.ToDouble(cityParts[2], CultureInfo.InvariantCulture);
                Longitude = Convert.ToDouble(cityParts[3], CultureInfo.InvariantCulture);
                FipsCode = cityParts[4];
            }
        }

        private static void SkipHeaderRow(StreamReader sr)
        {
            sr.ReadLine();
        }

        /// <summary>
        /// Skips the header row and appends each city to its block's list. An exception is logged
        /// at debug level and leaves only the cities read so far.
        /// </summary>
        private static void LoadMap()
        {
            try
            {
                LocationMap = new Dictionary<LatLonBlockId, List<City>>();

                var ns = typeof(LatLonToLocationOld).Namespace;
                var resName = ns + ".LocationData.CityList.txt";
                var s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName);

                using (var sr = new StreamReader(s))
                {
                    SkipHeaderRow(sr);
                    string line = sr.ReadLine();
                    while (line != null)
                    {
                        City city = new City(line);
                        var key = BlockId(city);
                        if (!LocationMap.ContainsKey(key))
                        {
                            LocationMap.Add(key, new List<City>());
                        }
                        LocationMap[key].Add(city);
                        line = sr.ReadLine();
                    }
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                AppHelperBase.Logger.Debug("LatLonToLocation", ex.Message);
            }
        }

        /// <summary>
        /// Runs the lookup synchronously and then invokes the callback with the result.
        /// </summary>
        public static void GetLocation(double latitude, double longitude, Action<Location> getLocationComplete)
        {
            Location location = GetLocation(latitude, longitude);
            getLocationComplete(location);
        }

        /// <summary>
        /// double.MaxValue marks "not found". If it is still set after the search, city, state and
        /// FIPS become "???" and the distance becomes 0, while Bearing is not set by this method.
        /// </summary>
        public static Location GetLocation(double latitude, double longitude)
        {
            Initialize();

            Location location = new Location();

            location.Latitude = latitude;
            location.Longitude = longitude;
            location.MilesFromNearestCity = double.MaxValue;

            FindNearestLocation(ref location);
            if (Math.Abs(location.MilesFromNearestCity - double.MaxValue) < 0.0001)
            {
                location.NearestCity = "???";
                location.NearestState = "???";
                location.CityFipsCode = "???";
                location.MilesFromNearestCity = 0;
            }

            return location;
        }

        /// <summary>
        /// Stops one ring after the first ring with a hit, so a nearer city just across a block
        /// edge is still compared. With no hit, it gives up after rings 0 to 4.
        /// </summary>
        private static void FindNearestLocation(ref Location closestLocation)
        {
            var locationBlockId = BlockId(closestLocation.Latitude, closestLocation.Longitude);

            int ring = 0;
            int failsafe = 5;
            bool canStop = false;
            while (!canStop)
            {
                if (closestLocation.MilesFromNearestCity < double.MaxValue)
                {
                    canStop = true;
                }
                FindClosestInRing(ring, ref closestLocation);
                ring++;

                if (closestLocation.MilesFromNearestCity == double.MaxValue && ring >= failsafe)
                {
                    canStop = true;
                }
            }
        }

        /// <summary>
        /// Ring r is the border of the (2r+1)-square of blocks around the point's block: full top
        /// and bottom rows, then side columns without corners. Ring 1 therefore visits 8 blocks,
        /// and ring r visits 8r.
        /// </summary>
        private static void FindClosestInRing(int ring, ref Location closestLocation)
        {
            LatLonBlockId blockId = BlockId(closestLocation.Latitude, closestLocation.Longitude);

            if (ring == 0)
            {
                DetectCloserLocationInBlock(blockId, ref closestLocation);
                return;
            }

            long minLat = blockId.LatitudeBlock - ring;
            long maxLat = blockId.LatitudeBlock + ring;
            long minLon = blockId.LongitudeBlock - ring;
            long maxLon = blockId.LongitudeBlock + ring;

            LatLonBlockId newBlockId = new LatLonBlockId();

            for (long lon = minLon; lon <= maxLon; lon++)
            {
                newBlockId.LongitudeBlock = lon;
                newBlockId.LatitudeBlock = minLat;
                DetectCloserLocationInBlock(newBlockId, ref closestLocation);
                newBlockId.LatitudeBlock = maxLat;
                DetectCloserLocationInBlock(newBlockId, ref closestLocation);
            }
            for (long lat = minLat + 1; lat <= maxLat - 1; lat++)
            {
                newBlockId.LatitudeBlock = lat;
                newBlockId.LongitudeBlock = minLon;
                DetectCloserLocationInBlock(newBlockId, ref closestLocation);
                newBlockId.LongitudeBlock = maxLon;
                DetectCloserLocationInBlock(newBlockId, ref closestLocation);
            }
        }

        /// <summary>
        /// Strict less-than keeps the earlier city on a tie. Name, state, FIPS code and bearing are
        /// replaced together with the distance.
        /// </summary>
        private static void DetectCloserLocationInBlock(LatLonBlockId blockId, ref Location currentClosestLocation)
        {
            if (LocationMap.ContainsKey(blockId))
            {
                foreach (var city in LocationMap[blockId])
                {
                    var distanceToCity = GpsDistance.HaversineDistance(currentClosestLocation.Latitude, currentClosestLocation.Longitude, city.Latitude, city.Longitude);
                    if (distanceToCity < currentClosestLocation.MilesFromNearestCity)
                    {
                        currentClosestLocation.MilesFromNearestCity = distanceToCity;
                        currentClosestLocation.CityFipsCode = city.FipsCode;
                        currentClosestLocation.NearestCity = city.Name;
                        currentClosestLocation.NearestState = city.StateAbbreviation;
                        currentClosestLocation.Bearing = FindBearing(currentClosestLocation, city.Latitude, city.Longitude);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the rhumb-line direction from the city to the point, taken as point minus city, so
        /// a point due north gives 0, which is "N". Longitude differences over 180 degrees are
        /// wrapped the short way round.
        /// </summary>
        private static string FindBearing(Location closestLocation, double latitude, double longitude)
        {
            double dLong = ToRad(closestLocation.Longitude - longitude);
            double dPhi = Math.Log(
                Math.Tan(ToRad(closestLocation.Latitude) / 2 + Math.PI / 4) / Math.Tan(ToRad(latitude) / 2 + Math.PI / 4));
            if (Math.Abs(dLong) > Math.PI)
            {
                dLong = dLong > 0
                    ? -(2 * Math.PI - dLong)
                    : (2 * Math.PI + dLong);
            }

            return ToBearing(Math.Atan2(dLong, dPhi));
        }

        private static double ToRad(double degrees)
        {
            return degrees * (Math.PI / 180);
        }

        private static double ToDegrees(double radians)
        {
            return radians * 180 / Math.PI;
        }

        /// <summary>
        /// Picks one of 16 points of 22.5 degrees, each centered on its direction. For example, 12
        /// degrees gives (12 + 11.25) / 22.5 = 1.03, which is NNE, and 350 gives 16.05, which % 16
        /// wraps to N.
        /// </summary>
        private static string ToBearing(double radians)
        {
            // convert radians to degrees (as bearing: 0...360)
            double degreeSector = 11.25;
            string[] points = { "N", "NNE", "NE", "ENE", "E", "ESE", "SE", "SSE", "S", "SSW", "SW", "WSW", "W", "WNW", "NW", "NNW" };
            var result = (ToDegrees(radians) + 360) % 360;

            // bearing
            var roundTo16th = result / degreeSector / 2;

            return points[(UInt16)((result + degreeSector) / degreeSector / 2) % 16].ToString();
        }
    }
}
