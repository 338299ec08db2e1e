using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Eclipse.Logbook.Core.FmcsaTranslator.Events;
using Eclipse.Logbook.Core.FmcsaTranslator.Extensions;
using Eclipse.Logbook.Core.FmcsaTranslator.Helpers;
using Eclipse.Logbook.Core.FmcsaTranslator.Output.DocumentSections;
using Eclipse.Plugin;


namespace Eclipse.Logbook.Core.FmcsaTranslator.Output
{
    public class FmcsaDocument
    {
        /// <summary>
        /// Construct a new document.
        /// </summary>
        public FmcsaDocument()
        {
            // initialize some data structures
            Header = new FmcsaHeader();
            UserList = new FmcsaUserList();
            CmvList = new FmcsaCmvList();
            Events = new List<FmcsaEvent>();
        }

        public FmcsaHeader Header { get; set; }
        public FmcsaUserList UserList { get; set; }
        public FmcsaCmvList CmvList { get; set; }
        public List<FmcsaEvent> Events { get; set; }

        /// <summary>
        /// Output report formatted as a list of strings. Each string contains an entire FMCSA line.
        /// </summary>
        /// <returns>List of strings containing FMCSA formatted line for each event.</returns>
        public List<string> ToCsv()
        {
            var list = new List<string>();

            // a header segment
            list.Add("ELD File Header Segment:");
            // Section headings are always written in this fixed order, even when a section has no
            // lines.
            list.AddRange(Header.ToCsv());

            list.Add("User List:");
            list.AddRange(UserList.ToCsv());

            list.Add("CMV List:");
            list.AddRange(CmvList.ToCsv());

            // the ELD Event data
            list.Add("ELD Event List:");
            // Unidentified driver profile records are also duty changes by type. They are excluded
            // here and written in their own section further down.
            var dutyChanges = from item in Events.OfType<FmcsaDutyChange>()
                              where !(item is FmcsaUnidentifiedDriverProfileRecord)
                              select item;

            // Within each section, events keep their order in Events.
            foreach (var item in dutyChanges)
            {
                list.Add(item.ToCsvLine());
            }

            list.Add("ELD Event Annotations or Comments:");
            list.Add("Driver's Certification/Recertification Actions:");

            var certifications = from item in Events.OfType<FmcsaCertification>()
                                 select item;

            foreach (var item in certifications)
            {
                list.Add(item.ToCsvLine());
            }

            list.Add("Malfunctions and Data Diagnostic Events:");
            list.Add("ELD Login/Logout Report:");

            var logins = from item in Events.OfType<FmcsaLogin>()
                         select item;

            foreach (var item in logins)
            {
                list.Add(item.ToCsvLine());
            }

            list.Add("CMV Engine Power-Up and Shut Down Activity:");

            var engineEvents = from item in Events.OfType<FmcsaEnginePower>()
                               select item;

            foreach (var item in engineEvents)
            {
                list.Add(item.ToCsvLine());
            }

            list.Add("Unidentified Driver Profile Records:");

            var unidentifiedDrivers = from item in Events.OfType<FmcsaUnidentifiedDriverProfileRecord>()
                                      select item;
            
            foreach (var item in unidentifiedDrivers)
            {
                list.Add(item.ToCsvLine());
            }

            list.Add("End of File:");
            // The file check value covers every line added so far, so it must be the last line.
            // Any line appended after it would not be covered.
            list.Add(FmcsaCheckDataCalculator.CalculateFileCheckValue(list));

            return list;
        }

        /// <summary>
        /// Return the psudo-readable version of each event. Useful for testing or debugging.
        /// </summary>
        /// <returns>List of strings.</returns>
        public List<string> ToReadableStrings()
        {
            // Covers every event in list order, unlike ToCsv, which groups events by type and
            // writes only the types it names.
            var list = new List<string>();
            foreach (var item in Events)
            {
                list.Add(item.ToReadableLine());
            }
            return list;
        }

        /// <summary>
        /// Outputs an FMCSA compliant file that contains all the events/lines contained within this object.
        /// </summary>
        /// <param name="pathWithoutFilename">Filesystem path which tells where to output the generated file.</param>
        /// <param name="timestamp">Timestamp that will be used for the generated filename. This value should be consistent and should match the timestamp which the request for this report was issued with.</param>
        /// <param name="uniqueness">String that will inject a user readable uniqueness factor for the generated filename. This value is typically for the creating a timestamp unique amongst multiple report requests on the same day. ex. 0904</param>
        public void ToFile(string pathWithoutFilename, DateTime timestamp, string uniqueness)
        {
            // The filename uses the header's last name and license number, so Header must be
            // filled in before calling this.
            var fileName = FmcsaFilenameGenerator.Generate(
                                        Header.LastName, Header.DriversLicenseNumber,
                                        timestamp,
                                        uniqueness);

            var lines = this.ToCsv();

            ServiceLocator.LocalFile.Write(fileName, pathWithoutFilename, lines.ToFlattenedString());
        }
    }
}
