/*
 * Finds the city nearest to a latitude/longitude pair and the compass direction from that city,
 * with cities grouped into half-degree blocks. WriteCityListBinaryFile parses the embedded
 * CityList.txt into LocationMap and writes fixed-size city records, plus a text index giving each
 * block's first record and record count. At runtime, Initialize loads the embedded CityList.idx
 * into BlockIndex and opens CityList.dat as CityFile. GetLocation then searches blocks ring by
 * ring outward from the point's block, reading only the indexed records. All state is static and
 * shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Types;
using SmartAssembly.Attributes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Eclipse.Logbook.Application;
using Newtonsoft.Json;

namespace Eclipse.Logbook.Platform.Data
{
    [DoNotObfuscate]
    [DoNotObfuscateType]
    public static class LatLonToLocation
    {
        /// <summary>
        /// Initialize sets this even when LoadMapIndex failed inside its own catch.
        /// </summary>
        public static bool IsLoaded = false;

        /// <summary>
        /// Filled by BuildInMemoryMap as input for writing the binary file; lookups use BlockIndex
        /// instead.
        /// </summary>
        public static Dictionary<LatLonBlockId, List<City>> LocationMap = null;

        /// <summary>
        /// Maps a block id to its slice of CityFile; a block with no entry holds no cities.
        /// </summary>
        public static Dictionary<LatLonBlockId, BlockIndexItem> BlockIndex = null;

        /// <summary>
        /// Only its BaseStream is used, and it is sought directly to record positions.
        /// </summary>
        public static StreamReader CityFile = null;

        /// <summary>
        /// Lines are split on every comma into name, state, latitude, longitude and FIPS code, so
        /// fields cannot hold commas. Coordinates use the invariant culture, so a dot is the
        /// decimal separator on any locale. An exception is written to the console and leaves
        /// LocationMap holding only the lines read before it.
        /// </summary>
        private static void BuildInMemoryMap()
        {
            try
            {
                LocationMap = new Dictionary<LatLonBlockId, List<City>>();

                var ns = typeof(LatLonToLocation).Namespace;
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
                Console.WriteLine(ex.Message);
            }
        }

        private static void SkipHeaderRow(StreamReader sr)
        {
            sr.ReadLine();
        }

        /// <summary>
        /// Records are written block by block, so each block's cities are contiguous, and the index
        /// counts records, not bytes. For example, a block of 3 cities written after 120 earlier
        /// records gives the index line "81_-148, 120, 3", covering records 120 to 122. The index
        /// has no header row, which matches LoadMapIndex.
        /// </summary>
        public static void WriteCityListBinaryFile(string filename)
        {
            BuildInMemoryMap();
            using (FileStream fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                using (StreamWriter idxwriter = File.CreateText(filename + ".idx"))
                {
                    using (BinaryWriter sw = new BinaryWriter(fs, Encoding.Default))
                    {
                        int index = 0;
                        int startIndex = 0;
                        foreach (KeyValuePair<LatLonBlockId, List<City>> kvp in LocationMap)
                        {
                            int recordCount = 0;
                            startIndex = index;
                            foreach (City city in kvp.Value)
                            {
                                CityStruct currentCityStruct = new CityStruct(city);
                                sw.Write(CityStructToByteArray(currentCityStruct));
                                index++; recordCount++;
                            }
                            idxwriter.WriteLine(kvp.Key.ToString() + ", " + startIndex + ", " + recordCount);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pins the array so Marshal.StructureToPtr can write the struct's marshaled bytes into it.
        /// The array length is Marshal.SizeOf, the same record size ReadCityAt reads back.
        /// </summary>
        private static byte[] CityStructToByteArray(CityStruct cityStruct)
        {
            try
            {
                int rawsize = Marshal.SizeOf(cityStruct);
                byte[] rawdatas = new byte[rawsize];
                GCHandle handle = GCHandle.Alloc(rawdatas, GCHandleType.Pinned);

                IntPtr buffer = handle.AddrOfPinnedObject();
                Marshal.StructureToPtr(cityStruct, buffer, false);

                handle.Free();

                return rawdatas;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// BlockIndex is the guard, and LoadMapIndex assigns it before parsing, so a failed index
        /// load is not retried.
        /// </summary>
        public static void Initialize()
        {
            if (BlockIndex == null)
            {
                LoadMapIndex();
                OpenCityFile();
                IsLoaded = true;
            }
        }

        /// <summary>
        /// As a dictionary key it uses default struct equality, so two ids match when both fields
        /// match.
        /// </summary>
        public struct LatLonBlockId
        {
            public Int16 LatitudeBlock;
            public Int16 LongitudeBlock;

            public override string ToString()
            {
                return LatitudeBlock + "_" + LongitudeBlock;
            }

            /// <summary>
            /// Reads the ToString form: "81_-148" gives 81 and -148. A string without an underscore
            /// returns block 0_0.
            /// </summary>
            public static LatLonBlockId Parse(string blockIdString)
            {
                LatLonBlockId retVal = new LatLonBlockId();
                if (blockIdString.Contains("_"))
                {
                    var parts = blockIdString.Split('_');
                    retVal.LatitudeBlock = Convert.ToInt16(parts[0]);
                    retVal.LongitudeBlock = Convert.ToInt16(parts[1]);
                }
                return retVal;
            }
        }

        private static double StripWidthInDegrees = 0.5;

        private static LatLonBlockId BlockId(City city)
        {
            return BlockId(city.Latitude, city.Longitude);
        }

        /// <summary>
        /// Convert.ToInt16 rounds to nearest with ties to even, so blocks are centered on multiples
        /// of 0.5 degrees. For example, 40.3, -74.2 gives 80.6, -148.4, which is block 81_-148,
        /// while 40.25 gives exactly 80.5, which rounds to 80. NaN maps to 0.
        /// </summary>
        private static LatLonBlockId BlockId(double lat, double lon)
        {
            LatLonBlockId retVal;

            retVal.LatitudeBlock = double.IsNaN(lat) ? (Int16)0 : Convert.ToInt16(lat / StripWidthInDegrees);

            retVal.LongitudeBlock = double.IsNaN(lon) ? (Int16)0 : Convert.ToInt16(lon / StripWidthInDegrees);

            return retVal;
        }

        /// <summary>
        /// Parses one index line. Convert.ToInt16 accepts the space after each comma, but a value
        /// above 32767 throws and stops LoadMapIndex at that line.
        /// </summary>
        public struct BlockIndexItem
        {
            public LatLonBlockId BlockId;
            public Int16 StartIndex;
            public Int16 RecordCount;

            public BlockIndexItem(string indexFileLine)
            {
                var parts = indexFileLine.Split(',');
                BlockId = LatLonBlockId.Parse(parts[0]);
                StartIndex = Convert.ToInt16(parts[1]);
                RecordCount = Convert.ToInt16(parts[2]);
            }

            public override string ToString()
            {
                return BlockId.LatitudeBlock + "_" + BlockId.LongitudeBlock;
            }
        }

        /// <summary>
        /// Pack = 1 leaves no padding, and each ByValTStr string occupies a fixed field of 27, 3 or
        /// 6 characters with the terminator included, so longer values are cut. With the default
        /// Ansi character set, a record is 27 + 3 + 8 + 8 + 6 = 52 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct CityStruct
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 27)]
            public string Name;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 3)]
            public string StateAbbreviation;

            public double Latitude;
            public double Longitude;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 6)]
            public string FipsCode;

            public CityStruct(string cityFileLine)
            {
                var cityParts = cityFileLine.Split(',');
                Name = cityParts[0];
                StateAbbreviation = cityParts[1];
                Latitude = Convert.ToDouble(cityParts[2], CultureInfo.InvariantCulture);
                Longitude = Convert.ToDouble(cityParts[3], CultureInfo.InvariantCulture);
                FipsCode = cityParts[4];
            }

            public CityStruct(City city)
            {
                Name = city.Name;
                StateAbbreviation = city.StateAbbreviation;
                Latitude = city.Latitude;
                Longitude = city.Longitude;
                FipsCode = city.FipsCode;
            }
        }

        public class City
        {
            public string Name;
            public string StateAbbreviation;
            public double Latitude;
            public double Longitude;
            public string FipsCode;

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

        /// <summary>
        /// Seeks the raw stream to address × record size (record 120 of 52-byte records sits at
        /// byte 6240) and unmarshals the bytes. Any failure, including a null CityFile, returns the
        /// default struct with zero coordinates and null strings.
        /// </summary>
        public static CityStruct ReadCityAt(int address)
        {
            CityStruct retVal = new CityStruct();
            var bytes = new byte[Marshal.SizeOf(retVal)];

            try
            {
                CityFile.BaseStream.Seek(address * bytes.Length, SeekOrigin.Begin);
                CityFile.BaseStream.Read(bytes, 0, bytes.Length);
                GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                retVal = (CityStruct)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(CityStruct));
                handle.Free();
                return retVal;
            }
            catch (Exception)
            {
                return retVal;
            }
        }

        /// <summary>
        /// Parses from the first line because the index has no header. A repeated block id keeps
        /// its first line, and an exception leaves only the lines parsed so far.
        /// </summary>
        public static void LoadMapIndex()
        {
            try
            {
                BlockIndex = new Dictionary<LatLonBlockId, BlockIndexItem>();

                var ns = typeof(LatLonToLocation).Namespace;
                var resName = ns + ".LocationData.CityList.idx";
                var s = Assembly.GetExecutingAssembly().GetManifestResourceStream(resName);

                using (var sr = new StreamReader(s))
                {
                    string line = sr.ReadLine();
                    int count = 0;
                    while (line != null)
                    {
                        count++;
                        var item = new BlockIndexItem(line);
                        if (!BlockIndex.ContainsKey(item.BlockId))
                        {
                            BlockIndex.Add(item.BlockId, item);
                        }
                        line = sr.ReadLine();
                    }
                    sr.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Every embedded resource name is written to the console first. A missing .dat resource
        /// makes the StreamReader constructor throw out of Initialize before IsLoaded is set.
        /// </summary>
        public static void OpenCityFile()
        {
            var ns = typeof(LatLonToLocation).Namespace;
            var s = Assembly.GetExecutingAssembly();
            var names = s.GetManifestResourceNames();
            foreach (var name in names)
            {
                Console.Write(name);
            }
            var resName = ns + ".LocationData.CityList.dat";
            CityFile = new StreamReader(s.GetManifestResourceStream(resName));
        }

        public static void GetLocation(double latitude, double longitude, Action<Location> getLocationComplete)
        {
            Location location = GetLocation(latitude, longitude);
            getLocationComplete(location);
        }

        /// <summary>
        /// double.MaxValue marks "not found". If the search leaves it unchanged, every text field,
        /// including Bearing, becomes "???" and the distance becomes 0.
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
                location.Bearing = "???";
            }

            return location;
        }

        /// <summary>
        /// Stops one ring after the first ring with a hit, so a nearer city just across a block
        /// edge is still compared. For example, a hit in ring 0 sets canStop on the next pass, ring
        /// 1 is still searched, and then the loop ends. With no hit, rings 0 to 4 are searched and
        /// the search gives up.
        /// </summary>
        private static void FindNearestLocation(ref Location closestLocation)
        {
            var locationBlockId = BlockId(closestLocation.Latitude, closestLocation.Longitude);

            short ring = 0;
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
        /// Ring r is the border of the (2r+1)-square of blocks. The first loop takes the top and
        /// bottom rows including corners, and the second takes the side columns without corners, so
        /// each block is seen once. Ring 1 visits 3×2 + 1×2 = 8 blocks, and ring r visits 8r.
        /// </summary>
        private static void FindClosestInRing(short ring, ref Location closestLocation)
        {
            LatLonBlockId blockId = BlockId(closestLocation.Latitude, closestLocation.Longitude);

            if (ring == 0)
            {
                DetectCloserLocationInBlock(blockId, ref closestLocation);
                return;
            }

            Int16 minLat = (Int16)(blockId.LatitudeBlock - ring);
            Int16 maxLat = (Int16)(blockId.LatitudeBlock + ring);
            Int16 minLon = (Int16)(blockId.LongitudeBlock - ring);
            Int16 maxLon = (Int16)(blockId.LongitudeBlock + ring);

            LatLonBlockId newBlockId = new LatLonBlockId();

            for (Int16 lon = minLon; lon <= maxLon; lon++)
            {
                newBlockId.LongitudeBlock = lon;
                newBlockId.LatitudeBlock = minLat;
                DetectCloserLocationInBlock(newBlockId, ref closestLocation);
                newBlockId.LatitudeBlock = maxLat;
                DetectCloserLocationInBlock(newBlockId, ref closestLocation);
            }
            for (Int16 lat = (Int16)(minLat + 1); lat <= maxLat - 1; lat++)
            {
                newBlockId.LatitudeBlock = lat;
                newBlockId.LongitudeBlock = minLon;
                DetectCloserLocationInBlock(newBlockId, ref closestLocation);
                newBlockId.LongitudeBlock = maxLon;
                DetectCloserLocationInBlock(newBlockId, ref closestLocation);
            }
        }

        /// <summary>
        /// Strict less-than keeps the earlier city on a tie. Distance, name, state, FIPS code and
        /// bearing are replaced together, so they describe one city.
        /// </summary>
        private static void DetectCloserLocationInBlock(LatLonBlockId blockId, ref Location currentClosestLocation)
        {
            if (BlockIndex.ContainsKey(blockId))
            {
                var block = BlockIndex[blockId];
                for (Int64 cityIndex = block.StartIndex; cityIndex < block.StartIndex + block.RecordCount; cityIndex++)
                {
                    CityStruct city = ReadCityAt((int)cityIndex);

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
        /// Gives the rhumb-line direction from the city to the point. dLong and the Mercator
        /// latitude difference dPhi are point minus city, so a point due north gives atan2(0,
        /// positive) = 0, which is "N". Longitude differences over 180 degrees are wrapped the
        /// short way round.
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
        /// Brings the angle into 0 to 360 and picks one of 16 points, each 22.5 degrees wide and
        /// centered on its direction. Adding half a sector rounds to the nearest point. For
        /// example, 12 gives 23.25 / 22.5 = 1.03, which is NNE, and 350 gives 16.05, which % 16
        /// wraps back to N.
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
