/*
 * Talks to a physical ELD over HTTP at an address read from machine settings. Simple commands are
 * posted as a data field to cmd.htm, Commit posts each packet line there in order with retries,
 * Find polls find.htm, GetSoftwareVersion reads swrev.htm and GetFlux fetches a named file. Each
 * call builds its own LogbookWebClient, and the logger and error reporter are fetched from the
 * service locator on every use.
 */
using System;
using System.Collections.Generic;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Web;
using Eclipse.Plugin;
using Newtonsoft.Json.Linq;
using Eclipse.Plugin.ErrorReporting;
using Eclipse.Logbook.Scout.Commands;
using Eclipse.Plugin.Logging;
using System.Threading;

namespace Eclipse.Logbook.Scout
{
    public class Scout : IScout, IDisposable
    {
        /// <summary>
        /// Read once when the type is initialised; every instance copies it into IpAddress.
        /// </summary>
        private static readonly string BaseAddress = Eclipse.Logbook.Configuration.MachineSettings.EldAddress;

        public string IpAddress { get; private set; }

        public static string Ip {
            get
            {
                return BaseAddress;
            }
        }

        private IErrorReporter ErrorReporter
        {
            get
            {
                return ServiceLocator.Get<IErrorReporter>();
            }
        }

        private ILogger Logger
        {
            get
            {
                return ServiceLocator.Get<ILogger>();
            }
        }

        /// <summary>
        /// Reporting is skipped when no error reporter is registered.
        /// </summary>
        private void ReportError(Exception ex)
        {
            if (ErrorReporter != null)
                ErrorReporter.Send(ex);
        }

        public bool IsSimulatedScout
        {
            get
            {
                return false;
            }
        }

        public void SimulateTruckNumber(string truckNumber)
        {

        }

        public Scout()
        {
            IpAddress = BaseAddress;
        }

        public void Dispose()
        {

        }

        public bool Do(DoSimpleEldCommand command, WebClientSettings settings)
        {
            var url = ("http://" + IpAddress + "/cmd.htm").ToLower();

            // Waits first when the command carries a positive Delay, as GoodbyeEld(int) can set.
            if(command.Delay > 0)
            {
                Eclipse.Plugin.ServiceLocator.ThreadHelper.Sleep(command.Delay);
            }

            var client = new LogbookWebClient(settings);

            try
            {
                var result = client.Post<string>(url, new { data = command.Command });
                // Success is judged from the reply text: a reply containing "bad data" or "404" in
                // any letter case counts as failure.
                var badData = result.ToLower().Contains("bad data");
                var is404 = result.ToLower().Contains("404");

                return !badData && !is404;
            }
            catch(Exception ex)
            {
                // Commands flagged IgnoreErrors, such as GoodbyeEld, report success even when the
                // request throws, and nothing is logged or reported.
                if (command.IgnoreErrors)
                    return true;

                Logger.Error("comm", "Error trying to communicate with scout: " + ex.Message);
                ReportError(new Exception("Error while trying to communicate with Scout.", ex));
            }

            return false;
        }

        public bool Do(DoSimpleEldCommand command)
        {
            var scoutSettings = WebClientSettings.ScoutSettings;

            // Long-running commands, such as firmware flashing, get the long-running client
            // settings; all others use the normal scout settings.
            if (command.IsLongRunning)
            {
                scoutSettings = WebClientSettings.LongRunningScoutSettings;
            }

            return Do(command, scoutSettings);
        }

        public void Commit(List<string> scoutPacket)
        {
            // Counts consecutive "bad data" replies for the current item.
            const int maxBadDataRetries = 3;
            var retries = 0;

            try
            {
                // Items are sent strictly in order; a rejected item is resent before any later
                // item.
                for (int i = 0; i < scoutPacket.Count; i++)
                {
                    var item = scoutPacket[i];
                    
                    var url = ("http://" + IpAddress + "/cmd.htm").ToLower();

                    var client = new LogbookWebClient(WebClientSettings.LongRunningScoutSettings);

                    var result = client.Post<string>(url, new { data = item });

                    if(result.ToLower().Contains("bad data"))
                    {
                        // Example: rejections 1 to 3 sleep for 100, 200 and 300 before resending;
                        // the fourth in a row throws and ends the commit.
                        if (++retries > maxBadDataRetries)
                            throw new Exception("Scout rejected packet item " + i + " as bad data.");

                        // retry..
                        Eclipse.Plugin.ServiceLocator.ThreadHelper.Sleep(retries * 100);
                        // Stepping back one makes the loop's i++ land on the same item again.
                        i--;
                    }
                    else
                    {
                        // An accepted item resets the count, so each item gets its own three
                        // retries.
                        retries = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, a rejection or a network error, is reported and then rethrown
                // wrapped, so callers must handle the exception.
                ReportError(new Exception("Error while trying to commit to Scout.", ex));
                throw new Exception("Error trying commit. Reason: " + ex.Message, ex);
            }
        }

        public bool Find(WebClientSettings scoutSettings, int timeout)
        {
            try
            {
                var url = ("http://" + IpAddress + "/find.htm").ToLower();

                scoutSettings.Timeout = timeout;

                var client = new LogbookWebClient(scoutSettings);

                var result = client.Get<string>(url);

                    result = result.ToUpper();

                // The device counts as found only when the reply contains "FOUND" in any case; any
                // exception means not found.
                return result.Contains("FOUND");
            }
            catch(Exception)
            {
                return false;
            }
        }

        public bool Find(WebClientSettings scoutSettings)
        {
            // Find() and Find(settings) both end here with a timeout of 1.
            return Find(scoutSettings, 1);
        }

        public bool Find()
        {
            return Find(WebClientSettings.SuperFastScoutSettings);
        }

        public string GetSoftwareVersion()
        {
            try
            {
                var url = ("http://" + IpAddress + "/swrev.htm").ToLower();

                var client = new LogbookWebClient(WebClientSettings.ScoutSettings);

                var raw = client.Get<string>(url);

                raw = raw.ToUpper();

                // The version is the text between the first <H2> and </H2> after upper-casing, so
                // "<h2>v1.2</h2>" yields "V1.2"; without both tags Substring throws, which is
                // rethrown wrapped.
                var startOfRevision = raw.IndexOf("<H2>") + 4;
                var endOfRevision = raw.IndexOf("</H2>");

                return raw.Substring(startOfRevision, endOfRevision - startOfRevision);
            }
            catch(Exception ex)
            {
                throw new Exception("Error getting ELD software version. reason: " + ex.Message, ex);
            }
        }

        public bool Authorize()
        {
            // no authorization required.
            return true;
        }

        public string GetFlux(string filename, bool ignore404)
        {
            var fluxRaw = "";

            // Records the stage reached so the error message and report say where it failed.
            var step = "setup";

            try
            {
                var url = "http://" + IpAddress + "/" + filename.ToLower();

                var client = new LogbookWebClient(WebClientSettings.LongRunningScoutSettings);

                step = "getting";
                var raw = client.Get<string>(url);

                step = "parsing results";

                fluxRaw = raw;
            }
            catch(Exception ex)
            {
                // With ignore404 set, any failure, not only a 404, returns an empty string without
                // reporting.
                if(ignore404)
                {
                    return "";
                }

                ReportError(new Exception("Error retrieving flux from Scout. Step: " + step, ex));
                throw new Exception("Error retrieving flux data while " + step + " reason: " + ex.Message, ex);
            }

            return fluxRaw;
        }
    }
}
