/*
 * Stores and reads flux data for drivers and tractors through a local file service that is looked
 * up once and cached. Driver history is one file per driver id in a shared folder. Tractor history
 * is one file per saved session, named by a timestamp, in a folder for each tractor. Read methods
 * run file contents through FluxParser and a converter that merges them into the EobrFlux the
 * caller passes in, so results build up across calls. The class also keeps one submit packet file
 * and builds fake flux sessions by shifting a source file's timestamps toward the present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Eclipse.Logbook.Configuration;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Core.Flux;
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;
using Eclipse.Plugin;
using Eclipse.Plugin.FileSystem;

namespace Eclipse.Logbook.Data
{
    public class EobrFluxRepository : IDisposable
    {
        private const string DriverHistoryFolder = "DriverHistory";
        private const string TractorHistoryFolderPrefix = "TractorHistory-";
        
        /// <summary>
        /// Cached service instance. Dispose sets it back to null, and the next use of LocalFile
        /// looks it up again.
        /// </summary>
        private ILocalFile localFile;

        #region Private

        private ILocalFile LocalFile
        {
            get { return localFile = localFile ?? ServiceLocator.Get<ILocalFile>(); }
        }

        #endregion

        #region Driver History

        public void Dispose()
        {
            localFile = null;
        }

        public void DeleteDriverHistory(int driverId)
        {
            // Driver file names use the invariant culture, so the same id always maps to the same
            // name.
            LocalFile.Delete(driverId.ToString(CultureInfo.InvariantCulture), DriverHistoryFolder);
        }

        public void DeleteAllDriverHistory()
        {
            // The existence check means nothing is deleted when the folder is absent.
            if (LocalFile.DirectoryExists(DriverHistoryFolder))
                LocalFile.DeleteDirectory(DriverHistoryFolder);
        }

        public bool DriverHistoryExists(int driverId)
        {
            return LocalFile.Exists(driverId.ToString(CultureInfo.InvariantCulture), DriverHistoryFolder);
        }

        public void SaveDriverHistory(int driverId, string rawFlux)
        {
            // The quotes are trimmed from both ends first. Then each literal
            // backslash-r-backslash-n sequence becomes a real CRLF, so the file holds real line
            // breaks.
            rawFlux = rawFlux.Trim('"');
            rawFlux = rawFlux.Replace("\\r\\n", "\r\n");
            LocalFile.Write(driverId.ToString(CultureInfo.InvariantCulture), DriverHistoryFolder, rawFlux);
        }

        public EobrFlux GetDriverHistory(int driverId, EobrFlux eobrFlux)
        {
            string contents = LocalFile.ReadOrDefault(driverId.ToString(CultureInfo.InvariantCulture), DriverHistoryFolder);

            using (var parser = new FluxParser())
            {
                // The parsed document is merged into the supplied eobrFlux under this driver id,
                // and the converter's result is returned.
                eobrFlux = FluxDocumentToEobrFluxConverter.Execute(parser.Read(contents), eobrFlux, driverId);
            }

            return eobrFlux;
        }

        public string GetActiveTruckForDriver(int driverGlobalId)
        {
            string contents = LocalFile.ReadOrDefault(driverGlobalId.ToString(), DriverHistoryFolder);

            // The finder works on the raw file text, with no FluxParser step.
            return new FluxCurrentTruckFinder().Find(contents);
        }

        #endregion

        #region Tractor History

        public bool TruckHistoryExists(string tractor)
        {
            // A tractor counts as having history once its folder exists, even if the folder holds
            // no session files.
            return LocalFile.DirectoryExists(TractorHistoryFolderPrefix + tractor);
        }

        public void DeleteTractorHistory(string tractor)
        {
            LocalFile.DeleteDirectory(TractorHistoryFolderPrefix + tractor);
        }

        public void DeleteAllTractorHistories()
        {
            // The wildcard matches every tractor folder. Path.GetFileName strips any leading path,
            // so DeleteDirectory gets a bare folder name like the other calls.
            var dirs = LocalFile.GetDirectories(TractorHistoryFolderPrefix + "*");
            foreach (string dir in dirs)
            {
                var dirName = Path.GetFileName(dir);
                LocalFile.DeleteDirectory(dirName);
            }
        }

        public string SaveNewTractorSession(string tractor, string rawFlux)
        {
            // The session id is a timestamp string of the current UTC time. The read and purge
            // paths parse it back with ToDateTimeFromUniqueTimestamp.
            string sessionId = BriefTimeFormats.ToUniqueTimestampString(CurrentTime.UtcNow);
            LocalFile.Write(sessionId, TractorHistoryFolderPrefix + tractor, rawFlux);
            return sessionId;
        }

        public EobrFlux GetTractorHistory(string tractor, DateTime @from, DateTime to, EobrFlux flux)
        {
            // This guard matters because the per-session overload returns a new empty flux when
            // given null, without reading anything.
            if (flux == null) flux = new EobrFlux();

            var filenames = GetTruckHistoryFilenames(tractor, from, to);
            // Every selected session is merged into the same flux, in the order
            // GetTruckHistoryFilenames returns them.
            foreach (var filename in filenames)
                flux = GetTractorHistory(tractor, filename, flux);

            return flux;
        }

        public EobrFlux GetTractorHistory(string tractor, string forcedSessionId, EobrFlux flux)
        {
            // With a null flux, no file is read and an empty EobrFlux comes back.
            if (flux == null) return new EobrFlux();
            
            // A null or empty forced id selects the latest session file for the tractor.
            string sessionId = string.IsNullOrEmpty(forcedSessionId)
                ? latestSessionForTractor(tractor)
                : forcedSessionId;

            string content = LocalFile.ReadOrDefault(sessionId, TractorHistoryFolderPrefix + tractor);
 
            using (var parser = new FluxParser(new FluxParserConfigurationOptions()))
            {
                // The content is checked with the UI private key before parsing. Invalid content
                // throws, and the message names the tractor and the session.
                if (!parser.IsValidFluxFile(content, LogbookSettings.UiPrivateKey))
                    throw new CorruptFluxFileException("Tractor [" + tractor + "] session [" + sessionId + "] is corrupt.");

                // Tractor data is merged with driver id 0 plus the tractor number.
                flux = FluxDocumentToEobrFluxConverter.Execute(parser.Read(content), flux, 0, tractor);
            }

            return flux;
        }

        public IList<string> GetTruckHistoryFilenames(string tractor)
        {
            return LocalFile.GetFilenames(TractorHistoryFolderPrefix + tractor);
        }

        public IList<string> GetTruckHistoryFilenames(string tractor, DateTime from, DateTime to)
        {
            var history = new List<string>();
            // The ordinal order lets the loop below keep the last file before the window and the
            // first file after it.
            var filenames = LocalFile.GetFilenames(TractorHistoryFolderPrefix + tractor).OrderBy(each => each, StringComparer.Ordinal);

            // An empty string means no such file was found.
            string lastBeforeWindow = "", firstAfterWindow = "";
            foreach (string filename in filenames)
            {
                var fileDate = BriefTimeFormats.ToDateTimeFromUniqueTimestamp(filename);

                // Example: sessions at 08:00, 09:00, 10:00, 11:00 and 12:00 with a window of 09:30
                // to 10:30. lastBeforeWindow ends as 09:00, history holds 10:00, and
                // firstAfterWindow is 11:00. The result is 09:00, 10:00, 11:00, so the session in
                // force at the window's start is included.
                if (fileDate < from) lastBeforeWindow = filename;
                else if (fileDate >= from && fileDate <= to) history.Add(filename);
                else if (string.IsNullOrEmpty(firstAfterWindow)) firstAfterWindow = filename;
            }

            if (!string.IsNullOrEmpty(lastBeforeWindow)) history.Insert(0, lastBeforeWindow);
            if (!string.IsNullOrEmpty(firstAfterWindow)) history.Add(firstAfterWindow);

            // The default string sort reorders the bracketing files together with the in-window
            // files.
            history.Sort();

            return history;
        }

        private string latestSessionForTractor(string tractor)
        {
            // Which file counts as latest is decided by the local file service.
            return LocalFile.GetLatestFilename(TractorHistoryFolderPrefix + tractor);
        }

        public void PurgeOldTractorHistory(string tractor, DateTime purgeBefore)
        {
            // A session is deleted only when its parsed date is strictly before purgeBefore.
            var filenames = GetTruckHistoryFilenames(tractor);
            foreach (string filename in filenames)
            {
                var fileDate = BriefTimeFormats.ToDateTimeFromUniqueTimestamp(filename);
                if (fileDate < purgeBefore)
                    LocalFile.Delete(filename, TractorHistoryFolderPrefix + tractor);
            }
        }

        public string CurrentPilot(string rawFlux, string tractorNumber)
        {
            // An empty tractor number falls back to the stored current truck number, or to "" when
            // none is stored.
            if (string.IsNullOrEmpty(tractorNumber))
                tractorNumber = LogbookDatabase.Get<string>("Current", "TruckNumber", "");
            EobrFlux eobrFlux = null;
            using (var parser = new FluxParser())
            {
                eobrFlux = FluxDocumentToEobrFluxConverter.Execute(parser.Read(rawFlux), tractorNumber);
            }
            // This reads the pilot timeline for driver 0 on this tractor. LastSetting gives the
            // most recent pilot, and "" is returned when there is none.
            Timeline<TimelinePilot> pilotTimeline = (Timeline<TimelinePilot>)eobrFlux.Locate<TimelinePilot>(0, tractorNumber);
            TimelinePilot timelinePilot = pilotTimeline.LastSetting();
            if (timelinePilot != null)
            {
                return timelinePilot.Value;
            }
            return "";
        }
        #endregion

        public void SaveSubmitPacket(string rawFlux)
        {
            // Save, get and delete all address the same Submit.txt in the Flux folder, so only one
            // packet is held.
            LocalFile.Write("Submit.txt", "Flux", rawFlux);
        }

        public string GetSubmitPacket()
        {
            return LocalFile.ReadOrDefault("Submit.txt", "Flux");
        }

        public void DeleteSubmitPacket()
        {
            LocalFile.Delete("Submit.txt", "Flux");
        }

        public string GenerateFakeFluxSession()
        {
            // A zero offset makes the generated data end in the current minute.
            string sourceData = LocalFile.Read("fixed.txt", "SoftScout");
            return GenerateFakeFluxSession(sourceData, new TimeSpan());
        }

        public void PushFakeFluxTo(string localStorageDirectory, string localStorageFilename)
        {
            string fluxData = GenerateFakeFluxSession();
            LocalFile.Write(localStorageFilename, localStorageDirectory, fluxData);
        }

        public void SoftScoutFakeFlux(string source, string destination)
        {
            string sourceData = LocalFile.Read(source, "SoftScout");
            // The -2 hour offset makes the last record land two hours before now.
            string fluxData = GenerateFakeFluxSession(sourceData, new TimeSpan(0, -2, 0, 0));
            LocalFile.Write(destination, "SoftScout", fluxData);
        }

        public void PushFakeFluxInPlace()
        {
            // When no truck number is stored, "9019" is used. The output is written to SoftScout
            // as the tractor number plus "Flux.flx".
            string tractor = LogbookDatabase.Get<string>("Current", "TruckNumber", "9019");
            PushFakeFluxTo("SoftScout", tractor + "Flux.flx");
        }

        public static DateTime ParseTimestamp(string line)
        {
            DateTime result = DateTime.MinValue;
            // A line shorter than 14 characters, or with an unparsable prefix, yields
            // DateTime.MinValue, which later code treats as having no timestamp.
            if (line.Length < 14) return result;
            DateTime.TryParseExact(line.Substring(0, 14), "yyyyMMddHHmmss",
                                   CultureInfo.InvariantCulture, DateTimeStyles.None, out result);
            return result;
        }
        /// <summary>
        /// Set during generation to the first line's parsed timestamp.
        /// </summary>
        public DateTime OriginalFirstMomentTimestamp { get; set; }

        public string GenerateFakeFluxSession(string sourceData, TimeSpan dataEndsHowFarFromNow)
        {
            Console.WriteLine("GeneratingFakeFlux Start...");

            string line;
            // The first pass only finds the latest timestamp in the source, which fixes how far
            // every line is shifted.
            DateTime latest = DateTime.MinValue;
            using (var sourceReader = new StringReader(sourceData))
            {
                while ((line = sourceReader.ReadLine()) != null)
                {
                    DateTime timestamp = ParseTimestamp(line);
                    if (timestamp > latest) latest = timestamp;
                }
            }

            DateTime utcNow = DateTime.UtcNow;
            // Example: latest is 10:15:42 and now is 14:03:07 UTC. dataEnds is 14:03:42 today,
            // because it keeps the latest record's seconds. The shift is then that gap plus
            // dataEndsHowFarFromNow.
            var dataEnds = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, utcNow.Hour, utcNow.Minute, latest.Second); // Future date
            TimeSpan timestampsAlteredBy = dataEnds.Subtract(latest).Add(dataEndsHowFarFromNow); // OriginalTimestamp + timestampsAlteredBy = futureDateTime
            // Used only to log elapsed time to the console at the end.
            var benchmark = CurrentTime.Now;
            var results = new List<string>();
            using (StringReader sourceReader = new StringReader(sourceData))
            {
                var originalFirstTimestamp = DateTime.MinValue;
               
                while ((line = sourceReader.ReadLine()) != null)
                {
                    // Capture original first timestamp to act as pivot on first loop
                    if (originalFirstTimestamp == DateTime.MinValue)
                    {
                        // If the first line has no timestamp, this stays MinValue and is tried
                        // again on the next line.
                        originalFirstTimestamp = ParseTimestamp(line);
                        this.OriginalFirstMomentTimestamp = originalFirstTimestamp;
                    }

                    // TS = Timestamp
                    var rowDateTime = ParseTimestamp(line);
                    // Lines without a leading timestamp pass through unchanged, apart from the
                    // padding below.
                    if (rowDateTime != DateTime.MinValue)
                    {
                        // change timestamp in primary position of line (position zero)
                        line = line.Replace(line.Substring(0, 14), rowDateTime.Add(timestampsAlteredBy).ToCondensedTimestampString());

                        // if it's a duty change, alter in that position as well
                        if (line.Substring(24, 6) == "DUTYCH")
                        {
                            // Duty change records carry their own event timestamp in the eighth
                            // '|' field. It is shifted by the same amount, so its offset from the
                            // line's leading timestamp is kept.
                            string tsDuty = line.Split('|')[7];
                            var rowDateTimeDuty = ParseTimestamp(tsDuty);
                            
                            // apply the TS for this duty change, maintain the same offset from the first timestamp as the base event
                            line = line.Replace(line.Substring(line.IndexOf(tsDuty), 14), rowDateTimeDuty.Add(timestampsAlteredBy).ToCondensedTimestampString());
                        }
                        // if it's a pilot change, alter in that position as well
                        if (line.Substring(24, 5) == "PILOT")
                        {
                            // Pilot records use the same eighth field, shifted the same way as
                            // duty changes.
                            string tsDuty = line.Split('|')[7];
                            var rowDateTimeDuty = ParseTimestamp(tsDuty);
                            
                            // apply the TS for this pilot change, maintain the same offset from the first timestamp as the base event
                            line = line.Replace(line.Substring(line.IndexOf(tsDuty), 14), rowDateTimeDuty.Add(timestampsAlteredBy).ToCondensedTimestampString());
                        }
                    }
                    // Each record is padded or cut to exactly 254 characters and then ended with
                    // CRLF.
                    results.Add(line.PadRight(254).Substring(0, 254) + "\r\n");
                }
                sourceReader.Close();
            }
            // The lines are joined with no separator, since each one already ends with CRLF.
            string fluxData = "" + String.Join("", results);

            Console.WriteLine("GeneratingFakeFlux End: " + (CurrentTime.Now - benchmark));

            return fluxData;
        }

        public void PushFakeServerHistoryInPlace()
        {
            // A fixed two-line history, a header and one tractor record, written as file "65" in
            // the History folder.
            const string fakeServerHistory = "              | |EOBR  |Eclipse   |MASTER    |        |1\n" +
                                "20130912014541| |MASTER|TRACTOR|65||A|20130902014541|901";
            LocalFile.Write("65", "History", fakeServerHistory);
        }
    }
}
