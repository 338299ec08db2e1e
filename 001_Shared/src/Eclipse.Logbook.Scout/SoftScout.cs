/*
 * Simulates an ELD by keeping each truck's history in local files "<truck>Flux.flx" and
 * "<truck>Serial.txt" under "SoftScout", named after the truck given to SimulateTruckNumber.
 * Commit stamps each packet line with the current UTC time and appends it, tracking star-flagged
 * lines as carry-forwards. The "history" and "server" commands rebuild RawFlux from the file, and
 * GetFlux then returns it for any file name.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Types;
using Eclipse.Plugin.FileSystem;
using Eclipse.Plugin;
using System.Text;
using System.IO;
using Eclipse.Logbook.Web;
using Eclipse.Logbook.Scout.SSID;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Logbook.Scout.Commands;

namespace Eclipse.Logbook.Scout
{
    public class SoftScout : IScout, IDisposable
    {
        ILocalFile localFile;
        string simulatedTruckNumber;

        /// <summary>
        /// Maps a 21-character type key to the latest star-flagged line of that type; only Dispose
        /// clears it.
        /// </summary>
        Dictionary<string, string> carryForwardsByType = new Dictionary<string, string>();

        ILocalFile LocalFile
        {
            get
            {
                if (localFile == null)
                    localFile = ServiceLocator.LocalFile;

                return localFile;
            }
        }

        string RawFlux
        {
            get;
            set;
        }

        public void Dispose()
        {
            carryForwardsByType.Clear();
            carryForwardsByType = null;
            localFile = null;
        }

        string serialNumber
        {
            get;
            set;
        }

        public string IpAddress { get { return ""; } }

        public bool Find(WebClientSettings scoutSettings, int timeout)
        {
            return true;
        }

        public bool Find(WebClientSettings scoutSettings)
        {
            return true;
        }

        public bool Find()
        {
            return true;
        }

        public string GetSoftwareVersion()
        {
            return "RL_0-2";
        }

        /// <summary>
        /// A line qualifies when it has at least 45 characters and "*" at index 15, just after a
        /// 14-character stamp and pipe; the key, indexes 24 to 44, spans a timeline record's
        /// setting type, a pipe and its global id column.
        /// </summary>
        void trackIfCarryForward(string ln)
        {
            if (ln.Length >= 45 && ln.Substring(15, 1) == "*")
            {
                var type = ln.Substring(24, 21);
                var committedAt = ln.Substring(0, 14);

                var committedAtUtc = BriefTimeFormats.ToFluxTime(committedAt);
                
                var record = ln;

                carryForwardsByType[type] = record;
            }
        }

        void FluxOnOrAfter(string yyyyMMddHHmmss)
        {
            var newStuff = new StringBuilder();
            // Reads the whole flux file, so every stored line also feeds the carry-forward map.
            var sr = new StringReader(LocalFile.Read(simulatedTruckNumber +  "Flux.flx", "SoftScout"));
            var ln = sr.ReadLine();
            
            while(ln != null)
            {
                trackIfCarryForward(ln);

                // Lines whose first 14 characters sort after the cutoff as strings are kept; a
                // line stamped exactly at the cutoff is left out.
                if(ln.Length >= 14 && ln.Substring(0,14).CompareTo(yyyyMMddHHmmss) > 0)
                {
                    newStuff.AppendLine(ln);
                }

                ln = sr.ReadLine();
            }
            
            var sb = new StringBuilder();

            // A header carrying the serial number read from the truck's serial file always comes
            // first.
            sb.AppendLine(string.Format("              | |EOBR  |Eclipse   |{0}    |0dbc49  |1", simulatedEobrSerialNumber));

            foreach(var kvp in carryForwardsByType)
            {
                // Carry-forward lines stamped before the cutoff are repeated after the header, so
                // earlier settings still appear; later ones arrive with the new lines.
                if(kvp.Value.Length >= 14 && kvp.Value.Substring(0, 14).CompareTo(yyyyMMddHHmmss) < 0)
                {
                    sb.AppendLine(kvp.Value);
                }
            }

            RawFlux = (sb.ToString() + newStuff.ToString());
        }

        void GetNewDataForServer()
        {
            // full history -- if we haven't submitted anything.
            var sinceTs = BriefTimeFormats.ToCondensedTimestampString(DateTime.MinValue);

            // A tracked SUBMIT value with no global id supplies the cutoff from characters 52 to
            // 65 of its line; without one, the whole history since DateTime.MinValue is returned.
            if (carryForwardsByType.ContainsKey("SUBMIT    |          "))
            {
                sinceTs = carryForwardsByType["SUBMIT    |          "].Substring(52, 14);
            }

            FluxOnOrAfter(sinceTs);
        }

        public bool Do(DoSimpleEldCommand command, WebClientSettings settings)
        {
            return Do(command);
        }

        public bool Do(DoSimpleEldCommand command)
        {
            if (SimpleEldCommandFactory.KeywordForCommand(command.Command) == "server")
            {
                GetNewDataForServer();
            }
            else if (SimpleEldCommandFactory.KeywordForCommand(command.Command) == "history")
            {
                // The cutoff stamp is the command's second pipe-separated field.
                var yyyyMMddHHmmss = command.Command.Split('|')[1];
                FluxOnOrAfter(yyyyMMddHHmmss);
            }
            else if (SimpleEldCommandFactory.KeywordForCommand(command.Command) == "ssid")
            {
                var ssid = command.Command.Split('|')[1];

                // An installed SSID writes the serial into the file named after that SSID's truck;
                // any other SSID deletes the simulated truck's serial file.
                if(ssid.IsInstalledEldSsid())
                {
                    LocalFile.Write(ssid.ParseTruckNumber() + "Serial.txt", "SoftScout", serialNumber);
                }
                else 
                {
                    LocalFile.Delete(simulatedTruckNumber + "Serial.txt", "SoftScout");
                }
            }

            return true;
        }

        public void Commit(List<string> scoutPacket)
        {
            var sb = new StringBuilder();

            foreach(var ln in scoutPacket)
            {
                // Each line gets the 14-character stamp and pipe that trackIfCarryForward and
                // FluxOnOrAfter read at the start.
                var commitLine = BriefTimeFormats.ToCondensedTimestampString(DateTime.UtcNow) + "|" + ln;

                trackIfCarryForward(commitLine);

                sb.AppendLine(commitLine);
            }

            LocalFile.Append(simulatedTruckNumber + "Flux.flx", "SoftScout", sb.ToString());
        }

        public bool IsSimulatedScout
        {
            get
            {
                return true;
            }
        }

        string simulatedEobrSerialNumber
        {
            get
            {
                if(!String.IsNullOrEmpty(simulatedTruckNumber))
                    return LocalFile.Read(simulatedTruckNumber + "Serial.txt", "SoftScout");

                return "";
            }
        }

        public void SimulateTruckNumber(string truckNumber)
        {
            this.simulatedTruckNumber = truckNumber;
        }

        public string GetFlux(string filename, bool ignore404)
        {
            // Ignores both arguments and returns what the last history or server command built, or
            // null before either has run.
            return RawFlux;
        }
    }
}
