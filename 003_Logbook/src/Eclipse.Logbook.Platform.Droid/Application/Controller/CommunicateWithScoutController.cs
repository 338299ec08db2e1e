/*
 * Runs a session of commands against an ELD device over Wi-Fi and reports the outcome through a
 * promise and a set of events. One of the static builders at the end assembles a
 * ScoutSessionModel. Its Commands list, plus a MoreCommands list for reboot flows, fixes the order
 * of steps. Communicate then finds the device and walks that list. It dispatches each command by
 * its runtime type to the IScout service, the local database or an HTTP upload, and settles the
 * promise with a CommunicationResult. A progress handler can set Cancel in its event args, and the
 * shared Cancel field carries that request into both the find loop and the command loop. The Wi-Fi
 * helpers scan for the matching hotspot and force a connection to it.
 */
using Eclipse.Logbook.Application.Events;
using Eclipse.Logbook.Application.Managers;
using Eclipse.Logbook.Async;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.Scout;
using Eclipse.Logbook.Scout.Commands;
using Eclipse.Logbook.Scout.SSID;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Web;
using Eclipse.Mvc;
using Eclipse.Plugin;
using Eclipse.Plugin.ErrorReporting;
using Eclipse.Plugin.Logging;
using Eclipse.Plugin.Network;
using OpenNETCF.IoC;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Eclipse.Logbook.Application.Controller
{
    /// <summary>
    /// Controller for a ScoutSessionModel. The model is supplied either by SetModel or through the
    /// "ScoutSession" initialization parameter.
    /// </summary>
    public class CommunicateWithScoutController : MvcController<ScoutSessionModel>
    {
        /// <summary>
        /// Log tag shared by this controller's debug output and by the pilot-enable builder.
        /// </summary>
        private const string logTag = "comm";
        private ILogger Logger;
        private string _truckNumber = null;
        private object locker;
        /// <summary>
        /// Cancellation flag. OnProgress copies it from the handler's event args, and FindEld and
        /// the command loop in Communicate test it between steps.
        /// </summary>
        private bool Cancel;
        /// <summary>
        /// Resolved from the MvcManager on every access, so it always reflects the currently
        /// registered home screen controller.
        /// </summary>
        private HomeScreenController HomeScreenController
        {
            get
            {
                return (HomeScreenController)MvcManager.Instance.GetController<HomeScreenModel>();
            }
        }
        private HomeScreenModel HomeScreenModel
        {
            get
            {
                return (HomeScreenModel)HomeScreenController.GetModel();
            }
        }
        /// <summary>
        /// Lazily cached. When the cached value is null or empty it is re-read from the home screen
        /// model, falling back to "" if that model is missing. An explicit set overrides the cache
        /// until it is set back to empty.
        /// </summary>
        public string TruckNumber
        {
            get
            {
                if (string.IsNullOrEmpty(_truckNumber))
                {
                    _truckNumber = HomeScreenModel == null ? "" : HomeScreenModel.TruckNumber;
                }
                return _truckNumber;
            }
            set
            {
                _truckNumber = value;
            }
        }
        public string CompanyAuthority
        {
            get
            {
                return HomeScreenModel == null ? "" : HomeScreenModel.RegulatoryAuthority;
            }
        }
        public string CompanyPublicNumber
        {
            get
            {
                return HomeScreenModel == null ? "" : HomeScreenModel.CarrierNumber;
            }
        }
        /// <summary>
        /// Flux session identifier returned when a downloaded history flux is saved. It stays
        /// unchanged if the ELD returned an empty flux.
        /// </summary>
        public string Session { get; private set; }
        /// <summary>
        /// Version string read from the ELD by the GetEldFirmwareVersion step. It is compared
        /// against the pending firmware version to decide whether installing is needed.
        /// </summary>
        private string ExistingFirmwareVersion { get; set; }
        #region constructor and related methods
        public void SetModel(ScoutSessionModel model)
        {
            Model = model;
        }
        /// <summary>
        /// A model already set through SetModel takes precedence, and the "ScoutSession" parameter
        /// is used only when no model exists yet.
        /// </summary>
        public override void Initialize(Dictionary<string, object> parameters)
        {
            base.Initialize(parameters);
            Logger = ServiceLocator.Logger;
            locker = new object();
            if (Model == null && parameters.ContainsKey("ScoutSession"))
            {
                Model = (ScoutSessionModel)parameters["ScoutSession"];
            }
        }
        public event EventHandler<LogbookProgressEventArgs> Progress;
        /// <summary>
        /// The caller passes the current cancel state in, and the handler may flip args.Cancel.
        /// That value is written back to the Cancel field, which is how a view cancels the session.
        /// With no subscribers, Cancel is left unchanged.
        /// </summary>
        internal void OnProgress(string progressMessage, int currentStep, int totalSteps, bool cancel)
        {
            if (Progress != null)
            {
                var args = new LogbookProgressEventArgs(progressMessage, currentStep, totalSteps, cancel);
                Progress(this, args);
                Cancel = args.Cancel;
            }
        }
        public event EventHandler<EventArgs> Completed;
        internal void OnCompleted()
        {
            Logger.Debug(logTag, "Communicate.Completed()");
            if (Completed != null)
            {
                Completed(this, EventArgs.Empty);
            }
        }
        public event EventHandler<LogbookErrorEventArgs> Cancelled;
        /// <summary>
        /// Used for every failure and early stop in Communicate except exceptions caught by its
        /// outer handler. Those exceptions only set result.Error and do not raise this event.
        /// </summary>
        internal void OnCancelled(string errorMessage, string stackTrace, Exception exception)
        {
            Logger.Debug(logTag, "Communicate.Cancelled reason: " + errorMessage);
            if (Cancelled != null)
            {
                Cancelled(this, new LogbookErrorEventArgs(errorMessage, stackTrace, exception));
            }
        }
        #endregion constructor and related methods

        #region CommunicateWithScout
        /// <summary>
        /// Runs the session asynchronously and settles the promise with a CommunicationResult.
        /// Successful is true after the whole list ran, or when a WaitForEld step saw the ELD come
        /// back. In that second case Continue is also true and Model.Commands has been replaced by
        /// Model.MoreCommands for a follow-up run. Failures carry their text in Error, and the
        /// normal completion message is placed in Error as well.
        /// </summary>
        public Promise<CommunicationResult> Communicate()
        {
            return new Promise<CommunicationResult>(
            (signal) =>
            {
                CommunicationResult result = new CommunicationResult { Successful = false, Continue = false };
                // Holds a readable name of the current step, so the outer catch can say which
                // command was running when an exception escaped.
                string executingCommand = "";
                if (Model == null)
                {
                    Logger.Debug(logTag, "NullModel");
                }
                var scout = RootWorkItem.Services.Get<IScout>();
                try
                {
                    Logger.Debug(logTag, "Attempting find...");
                    executingCommand = "attempting find";
                    // The callback fires when the user cancels during the find loop, and it
                    // settles the promise with the cancel message.
                    bool found = FindEld(scout, (communicationResult) =>
                    {
                        OnCancelled(communicationResult.Error, "", null);
                        result.Error = communicationResult.Error;
                        signal.Set(result);
                    });
                    if (!found)
                    {
                        OnCancelled("Connection was successful, but find failed.", "", null);
                    }
                    // Commands run only when the device was found and no cancel was requested.
                    // Otherwise the else branch reports that the ELD could not be reached.
                    if (!this.Cancel && found)
                    {
                        // Evaluated once from the SSID connected at the start of the session. It
                        // decides below whether ConfigEld is sent at all. The same SSID is saved
                        // as the last ELD hotspot.
                        var unassignedEld = SsidHelper.IsUnassignedEldSsid(NetworkManager.ConnectedTo.SSID);
                        LogbookDatabase.Set("Wifi", "LastScoutSsid", NetworkManager.ConnectedTo.SSID);
                        Logger.Debug(logTag, "Communicate with Scout");
                        // Retry counters for the firmware verify and upload steps. They are shared
                        // across the whole loop, so the retries are counted in total rather than
                        // per pass.
                        int totalFlashAttempts = 0, totalUploadAttempts = 0;
                        // Count is re-read on every pass, and the retry branches move i backwards.
                        // The loop therefore does not always visit each command exactly once. The
                        // else-if chain dispatches on the first type test a command passes, so the
                        // order of these branches matters.
                        for (int i = 0; i < Model.Commands.Count; i++)
                        {
                            var command = Model.Commands[i];
                            Logger.Debug(logTag, "Run command: " + command.ToString());
                            executingCommand = command.ToString();
                            var progressDescription = "Synching with ELD";
                            if (command is IHasDescription)
                            {
                                progressDescription = (command as IHasDescription).Description;
                            }
                            // Progress is reported before each command, which gives a progress
                            // handler the chance to cancel before the command is sent.
                            OnProgress(progressDescription, 0, 0, this.Cancel);
                            if (this.Cancel)
                            {
                                OnCancelled("Cancelled by user.", "", null);
                                result.Error = "Cancelled by user";
                                signal.Set(result);
                                return;

                            }
                            else if (command is VerifyEldFirmwareCommand)
                            {
                                VerifyEldFirmwareCommand verifyEldFirmwareCommand = command as VerifyEldFirmwareCommand;
                                bool verifyEldFirmware = scout.Do(verifyEldFirmwareCommand);
                                if (!verifyEldFirmware)
                                {
                                    totalFlashAttempts++;
                                    // The counter is checked before retrying. Failures one through
                                    // four retry, and the fifth failure ends the session.
                                    if (totalFlashAttempts < 5)
                                    {
                                        // Subtracting 2 and letting the loop's i++ run leaves the
                                        // index one step back, so the preceding command runs
                                        // again. In the install-firmware model, a verify failure
                                        // at index 2 re-runs the upload at index 1 and then
                                        // verifies again.
                                        i -= 2;
                                        continue;
                                    }
                                    OnCancelled("Failed to verify activation file. Contact technical support.", "", null);
                                    result.Error = "Failed to verify activation file.";
                                    signal.Set(result);
                                    return;
                                }
                            }
                            else if (command is ConfigEld)
                            {
                                ConfigEld configEldCommand = command as ConfigEld;
                                // Configuration is sent only to an ELD whose SSID marks it as
                                // unassigned. Otherwise the command is skipped and the loop moves
                                // on.
                                if (unassignedEld)
                                    scout.Do(configEldCommand);
                            }
                            else if (command is SetModemKeys)
                            {
                                SetModemKeys keysCommand = command as SetModemKeys;
                                // The ModemActivated flag is stored without checking any result
                                // from sending the keys.
                                scout.Do(keysCommand);
                                AppHelperBase.Logger.Info("harmonize", "MODEM - Running Keys command: [" + keysCommand + "] Mark ModemActivated = true.");
                                LogbookDatabase.Set("ModemTodo", "ModemActivated", true);
                            }
                            else if (command is GetEldFirmwareVersion)
                            {
                                GetEldFirmwareVersion getEldFirmwareVersionCommand = command as GetEldFirmwareVersion;
                                ExistingFirmwareVersion = scout.GetSoftwareVersion();
                                // An exact string match with the pending version stops the session
                                // before any upload. For example, a firmware file named fw_x.bin
                                // gives a pending version of "fw_x", which must equal the version
                                // the device reports.
                                if (ExistingFirmwareVersion == getEldFirmwareVersionCommand.PendingFirmwareVersion)
                                {
                                    OnCancelled("Already up to date. Activate not necessary.", "", null);
                                    result.Error = "Already up to date.";
                                    signal.Set(result);
                                    return;
                                }
                            }
                            else if (command is GoodbyeEld)
                            {
                                GoodbyeEld deviceCommand = command as GoodbyeEld;
                                scout.Do(deviceCommand);
                            }
                            else if (command is DoSimpleEldCommand && !(command is SetTruck || command is FlashFirmwareToEldCommand))
                            {
                                var simple = command as DoSimpleEldCommand;
                                var settings = WebClientSettings.ScoutSettings;
                                // A simple command whose keyword is "config" is not sent here.
                                // Configuration goes only through the ConfigEld branch and its
                                // unassigned-SSID check.
                                bool ssidPassedSpecificEldCommandCheck =
                                    SimpleEldCommandFactory.KeywordForCommand(simple.Command).ToLower() != "config";
                                if (ssidPassedSpecificEldCommandCheck)
                                {
                                    Logger.Debug(logTag, "Start Command: " + simple.Description);
                                    scout.Do(simple, settings);
                                    Logger.Debug(logTag, "End Command: " + simple.Description);
                                }
                            }
                            else if (command is SetTruck)
                            {
                                // The TruckNumberSet flag is recorded only when the device accepts
                                // the truck number. BuildCommitSessionModel later reads this flag.
                                if (scout.Do(command as SetTruck))
                                {
                                    LogbookDatabase.Set("Activate", "TruckNumberSet", true);
                                }
                            }
                            else if (command is FlashFirmwareToEldCommand)
                            {
                                // Fixed seven-second pause before the flash command is sent.
                                Thread.Sleep(7000);
                                scout.Do(command as FlashFirmwareToEldCommand);
                            }
                            else if (command is CommitQueuedToEld)
                            {
                                Thread.Sleep(500);
                                CommitQueuedToEld commitQueuedToEld = command as CommitQueuedToEld;
                                List<string> packet;
                                // A failure either while building the commit packet or while
                                // committing it is rethrown with a message asking the driver to
                                // wait for the green Device light. The outer catch then turns it
                                // into result.Error.
                                try
                                {
                                    packet = LogbookDatabase.GetScoutCommitPacket(commitQueuedToEld.DriverId, commitQueuedToEld.TruckNumber, commitQueuedToEld.CommitAsOf);
                                    scout.Commit(packet);
                                }
                                catch (Exception ex)
                                {
                                    throw new Exception("Can't save data until ELD's Device light turns green", ex);
                                }
                                // Queued data is cleared only after the commit returned without
                                // throwing. A failed commit therefore leaves the queue in place
                                // for a later attempt.
                                LogbookDatabase.ClearCommittedStuff(commitQueuedToEld.DriverId, commitQueuedToEld.TruckNumber, commitQueuedToEld.CommitAsOf);
                            }
                            else if (command is DownloadFluxFromEld)
                            {
                                Thread.Sleep(500);
                                Logger.Debug(logTag, "Start History Download");
                                var downloadFluxFromEldCommand = command as DownloadFluxFromEld;
                                // The file name comes from the command, and the fetched text is
                                // saved as a new tractor session for the command's truck number.
                                string flux = scout.GetFlux(downloadFluxFromEldCommand.SourceFilename, true);
                                Logger.Debug(logTag, "End History Download");
                                Logger.Debug(logTag, flux);
                                if (!String.IsNullOrEmpty(flux))
                                {
                                    var repo = RootWorkItem.Services.Get<EobrFluxRepository>();
                                    Session = repo.SaveNewTractorSession(downloadFluxFromEldCommand.TruckNumber, flux);
                                    result.FluxSession = Session;
                                }
                                // SessionId in the destination parameters is written even when no
                                // flux was saved. In that case it gets the previous Session value,
                                // which may be null.
                                if (Model.DestinationParameters.ContainsKey("SessionId"))
                                {
                                    Model.DestinationParameters["SessionId"] = Session;
                                }
                                else
                                {
                                    Model.DestinationParameters.Add("SessionId", Session);
                                }
                            }
                            else if (command is WaitForEld)
                            {
                                OnProgress("Waiting for ELD to reboot...", 0, 0, Cancel);
                                Logger.Debug(logTag, "Waiting for ELD to reboot...");
                                // The first sleep uses the command's own duration, for example
                                // 14000 ms in the install-firmware model. Only after that does
                                // polling begin.
                                Thread.Sleep((command as WaitForEld).Duration);
                                int attempts = 0;
                                bool eldWokeUp = false;
                                // attempts runs from 0 to 25 inclusive, which allows up to 26
                                // scans with 200 ms pauses between them. The device is recognized
                                // through the cached TruckNumber.
                                while (!eldWokeUp && attempts <= 25)
                                {
                                    NetworkManager.StartScan();
                                    if (NetworkManager.IsSpecificScoutVisible(this.TruckNumber))
                                    {
                                        Logger.Debug(logTag, "ELD is awake again!");
                                        eldWokeUp = true;
                                        // The old command list is emptied and MoreCommands becomes
                                        // the new list. Continue tells the caller that a further
                                        // run is expected on the rebooted device.
                                        Model.Commands.Clear();
                                        Model.Commands = Model.MoreCommands;
                                        result.Continue = true;
                                        result.Successful = true;
                                        signal.Set(result);
                                        return;
                                    }
                                    else
                                    {
                                        Logger.Debug(logTag, "No signs of life from ELD yet...");
                                    }
                                    attempts++;
                                    Thread.Sleep(200);
                                }
                                if (!eldWokeUp)
                                {
                                    OnCancelled("Flash completed but unable to verify ELD after reboot.", null, null);
                                    // A timeout is fatal only when follow-up commands are pending.
                                    // With an empty MoreCommands list, as in the detach model, the
                                    // loop waits another 1.5 s and goes on, and can still end with
                                    // Successful set.
                                    if (Model.MoreCommands.Count > 0)
                                    {
                                        result.Successful = false;
                                        result.Error = "Flash completed but unable to verify ELD after reboot.";
                                        signal.Set(result);
                                        return;
                                    }
                                }
                                Thread.Sleep(1500);
                            }
                            else if (command is DownloadServerFluxFromEld)
                            {
                                Logger.Debug(logTag, "Start Server Download");
                                // The fixed file name "server.flx" is fetched and stored as the
                                // submit packet. The current UTC time is saved as the submit
                                // timestamp.
                                string flux = scout.GetFlux("server.flx", true);
                                Logger.Debug(logTag, "End Server Download");
                                Logger.Debug(logTag, flux);
                                var repo = RootWorkItem.Services.Get<EobrFluxRepository>();
                                repo.SaveSubmitPacket(flux);
                                LogbookDatabase.Set("Submit", "SubmitPacketDateTime", CurrentTime.UtcNow);
                            }
                            else if (command is UploadFirmwareToEld)
                            {
                                Thread.Sleep(500);
                                var firmwareFilename = (command as UploadFirmwareToEld).Filename;
                                // A missing local file fails at once and is not retried. Only
                                // exceptions thrown during the upload below count toward the retry
                                // limit.
                                if (!File.Exists(firmwareFilename))
                                {
                                    OnCancelled("Firmware file (" + firmwareFilename + ") not found.", null, null);
                                    result.Successful = false;
                                    result.Error = "Firmware file (" + firmwareFilename + ") not found.";
                                    signal.Set(result);
                                    return;
                                }
                                try
                                {
                                    // The upload target is built from the configured ELD address,
                                    // and the file is posted as a multipart field named "file".
                                    string url = "http://" + Eclipse.Logbook.Configuration.MachineSettings.EldAddress + "/upload.htm";
                                    NameValueCollection nvc = new NameValueCollection();
                                    byte[] responseBytes;
                                    using (var fileStream = new FileStream(firmwareFilename, FileMode.Open, FileAccess.Read))
                                    {
                                        UploadFile[] files = new UploadFile[]
                                    {
                                        new UploadFile() { FieldName = "file", Filename = firmwareFilename, Stream = fileStream }
                                    };
                                        responseBytes = WebFiles.Upload(url, files, nvc, true);
                                        Encoding.ASCII.GetString(responseBytes, 0, responseBytes.Length);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    totalUploadAttempts++;
                                    if (totalUploadAttempts < 5)
                                    {
                                        // This uses the same step-back as the verify retry. In the
                                        // install-firmware model the upload sits at index 1, so a
                                        // failed upload re-runs GetEldFirmwareVersion at index 0
                                        // before uploading again.
                                        i -= 2;
                                        continue;
                                    }
                                    OnCancelled("Upload firmware failed. Error: " + ex.Message, ex.StackTrace, ex);
                                    result.Successful = false;
                                    result.Error = "Upload firmware failed. Error: " + ex.Message;
                                    signal.Set(result);
                                    return;
                                }
                            }
                        }
                        // Reached after the last command. Error carries the success text here, and
                        // Completed is raised further down.
                        result.Error = "Synch with Scout is complete.";
                        result.Successful = true;
                    }
                    else
                    {
                        result.Error = "Unable to communicate with ELD.";
                        signal.Set(result);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Debug(logTag, "Error in communication with ELD: " + ex.Message);
                    result.Error = "Error while " + executingCommand + ". Details: " + ex.Message;
                    signal.Set(result);
                    return;
                }
                scout = null;
                OnCompleted();
                signal.Set(result);
            });
        }

        /// <summary>
        /// Returns true once scout.Find succeeds, trying up to 19 times because tries starts at 1
        /// and must stay below 20. An exception from Find counts as a miss. A cancel calls
        /// cancelAction, but the Find in that same pass still runs before the loop condition stops
        /// it.
        /// </summary>
        private bool FindEld(IScout scout, Action<CommunicationResult> cancelAction)
        {
            // if found we've successfully connected
            bool found = false;
            const int maxTries = 20;
            int tries = 1;
            while (!Cancel && !found && tries < maxTries)
            {
                // The progress text cycles through dot counts: tries 1 shows "..", tries 2 shows
                // "...", and tries 3 shows ".".
                int dotIndex = tries % 3;
                string dots = "." + new string('.', dotIndex);
                Logger.Debug(logTag, "Finding (attempt " + tries + ")");
                OnProgress("Stabilizing Connection" + dots, 0, 0, Cancel);
                if (Cancel)
                {
                    cancelAction(new CommunicationResult { Error = "Cancelled by user.", Successful = false });
                }
                try
                {
                    // The timeout grows from 1000 to 2000 to 3000 ms over the first three tries.
                    // From the fourth try on it is 2500 ms.
                    var timeout = tries < 4 ? tries * 1000 : 2500;
                    found = scout.Find(WebClientSettings.SuperFastScoutSettings, timeout);
                }
                catch (Exception ex)
                {
                    Logger.Debug(logTag, "Found Failed: " + ex.Message);
                }
                Logger.Debug(logTag, "Found: " + found.ToString());
                if (!found)
                {
                    tries++;
                    Thread.Sleep(200);
                }
            }
            return found;
        }
        #endregion CommunicateWithScout

        #region Wifi Stuff

        /// <summary>
        /// Runs a single scan and settles with the first available hotspot that SsidHelper matches
        /// to the given serial, truck and carrier numbers. It settles with null when none matches.
        /// </summary>
        public Promise<WifiHotspot> ScanForTruckScout(string truckNumber, string serialNumber, string carrierPublicNumber)
        {
            return new Promise<WifiHotspot>((signal) =>
            {
                var wifiBoss = RootWorkItem.Instance.Services.Get<IWifiBoss>();
                wifiBoss.StartScan();
                foreach (var item in wifiBoss.AvailableHotspots)
                {
                    if (SsidHelper.IsMyEld(item.Value.SSID, serialNumber, truckNumber, carrierPublicNumber))
                    {
                        signal.Set(item.Value);
                        return;
                    }
                }
                signal.Set(null);
            });
        }
        public WifiHotspot ConnectedTo()
        {
            var wifiBoss = RootWorkItem.Instance.Services.Get<IWifiBoss>();
            return wifiBoss.ConnectedTo;
        }
        public void EnableWifi()
        {
            NetworkManager.TheWifiBoss.EnableWifi();
        }
        public void DisableWifi()
        {
            NetworkManager.TheWifiBoss.DisableWifi();
        }
        /// <summary>
        /// Starts a connection attempt, then polls the connected hotspot for about six seconds and
        /// settles true as soon as the SSID matches. Otherwise it settles false. The step counter
        /// records how far the code got, so a logged error shows where it failed. Exceptions are
        /// logged, sent to the error reporter and rethrown.
        /// </summary>
        public Promise<bool> TryForcingScoutConnection(WifiHotspot correctScout)
        {
            return new Promise<bool>((signal) =>
            {
                int step = 1;
                try
                {
                    var wifiBoss = RootWorkItem.Instance.Services.Get<IWifiBoss>();
                    step = 2;
                    wifiBoss.TryConnectTo(correctScout);
                    step = 3;

                    var sw = new Stopwatch();
                    step = 4;
                    sw.Start();
                    step = 5;
                    var keepTrying = true;
                    step = 6;
                    while (keepTrying)
                    {
                        step = 7;
                        // keepTrying is computed before the SSID check, so the check still runs
                        // once more after the six seconds have passed. The loop polls with no
                        // pause between checks.
                        keepTrying = sw.ElapsedMilliseconds < 6000;
                        step = 8;
                        var hotspot = ConnectedTo();
                        step = 9;
                        if (hotspot != null && hotspot.SSID == correctScout.SSID)
                        {
                            step = 10;
                            sw.Stop();
                            step = 11;
                            signal.Set(true);
                            return;
                        }
                    }
                    step = 12;
                    sw.Stop();
                    step = 13;
                    sw = null;
                }
                catch (Exception ex)
                {
                    AppHelperBase.Logger.Error(logTag, "Error TryForcingScoutConnection at step: " + step + " reason: " + ex.Message);
                    AppHelperBase.ErrorReporter.Send(ex);
                    throw ex;
                }
                signal.Set(false);
            });
        }
        #endregion wifi stuff
        #region dispose

        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion dispose

        #region IfSimulatedDoSetup
        /// <summary>
        /// Perform setup if simulated scout
        /// </summary>
        public void IfSimulatedDoSetup()
        {
            IfSimulatedDoSetup("", "", "");
        }
        /// <summary>
        /// Perform setup if simulated scout
        /// </summary>
        /// <param name="truckNumber">The truck number to be used in simulation</param>
        /// <param name="regulatoryAuthority">The regulatory authority e.g. USDOT</param>
        /// <param name="companyPublicNumber">The company public number</param>
        public void IfSimulatedDoSetup(string truckNumber, string regulatoryAuthority, string companyPublicNumber)
        {
            var scout = RootWorkItem.Services.Get<IScout>();
            if (scout.IsSimulatedScout)
            {
                scout.SimulateTruckNumber(truckNumber);
                var wifiBoss = RootWorkItem.Instance.Services.Get<IWifiBoss>();
                wifiBoss.SimulateEobrOnAir(regulatoryAuthority, companyPublicNumber, truckNumber);
            }
        }
        #endregion

        #region CommunicateWithScout setups
        /// <summary>
        /// Builds a read-only sync. It requests flux since the last sync, downloads it, runs an
        /// integrity check and says goodbye. The cancel button reads "Work Offline" for this flow.
        /// </summary>
        public static ScoutSessionModel BuildRetrieveSessionModel(string regulatoryAuthority, string companyPublicNumber)
        {
            ScoutSessionModel model = new ScoutSessionModel() { CancelButtonText = "Work Offline" };

            string currentTruckNumber = LogbookDatabase.Get<string>("Current", "TruckNumber", "");
            // When no sync time is stored for the current truck, the default is 17 days before
            // today's local midnight. A truck that has never synced therefore asks for roughly the
            // last 17 days of history.
            DateTime lastSync = LogbookDatabase.Get<DateTime>("LatestSynchTimeForTruck", currentTruckNumber, DateTime.Today.AddDays(-17));
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.RequestFluxOnOrAfter(lastSync), true));

            model.Commands.Add(new DownloadFluxFromEld(currentTruckNumber));
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.Integrity(false)));
            model.Commands.Add(new GoodbyeEld(200));
            return model;
        }

        /// <summary>
        /// Builds a commit flow. Queued data is committed first, then the submit packet is fetched
        /// if requested, then history since the last sync is fetched. Pending modem keys follow,
        /// and the integrity check and goodbye close the list. Each flux request is placed before
        /// its matching download command.
        /// </summary>
        public static ScoutSessionModel BuildCommitSessionModel(int driverId, DateTime commitAsOf, bool getSubmitPacket)
        {
            ScoutSessionModel model = new ScoutSessionModel();
            string currentTruckNumber = LogbookDatabase.Get<string>("Current", "TruckNumber", "");
            DateTime lastSync = LogbookDatabase.Get<DateTime>("LatestSynchTimeForTruck", currentTruckNumber, DateTime.Today.AddDays(-17));
            // SetTruck is queued in MoreCommands only when a truck number was already set
            // successfully, as recorded by the SetTruck branch in Communicate.
            if (LogbookDatabase.Get<bool>("Activate", "TruckNumberSet", false))
            {
                model.MoreCommands.Add(new SetTruck(SimpleEldCommandFactory.Truck(currentTruckNumber)));
            }
            model.Commands.Add(new CommitQueuedToEld(driverId, currentTruckNumber, commitAsOf));

            if (getSubmitPacket)
            {
                model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.RequestFluxForServer(), true));
                model.Commands.Add(new DownloadServerFluxFromEld());
            }
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.RequestFluxOnOrAfter(lastSync), true));
            model.Commands.Add(new DownloadFluxFromEld(currentTruckNumber));

            // Modem keys are added only while the ModemNeedsActivated flag is set. The stored EIN,
            // MIN and MDN values are used, defaulting to empty strings.
            if (LogbookDatabase.Get<bool>("ModemTodo", "ModemNeedsActivated", false))
            {
                var ein = LogbookDatabase.Get<string>("ModemTodo", "ModemEIN", "");
                var min = LogbookDatabase.Get<string>("ModemTodo", "ModemMIN", "");
                var mdn = LogbookDatabase.Get<string>("ModemTodo", "ModemMDN", "");
                model.Commands.Add(new SetModemKeys(SimpleEldCommandFactory.Keys(ein, min, mdn)));
            }

            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.Integrity(false)));
            model.Commands.Add(new GoodbyeEld(200));
            model.CancelButtonText = "Cancel";
            return model;
        }
        /// <summary>
        /// Single-command session that sends only the factory's bye command.
        /// </summary>
        public static ScoutSessionModel BuildByeSessionModel()
        {
            ScoutSessionModel model = new ScoutSessionModel() { CancelButtonText = "Cancel" };
            var eldCommand = SimpleEldCommandFactory.Bye();
            model.Commands.Add(new DoSimpleEldCommand(eldCommand));
            return model;
        }
        /// <summary>
        /// Sets the audit alarms for the pilot driver before committing the active driver's queued
        /// data as of now. It then downloads history since the last sync and ends with integrity
        /// and goodbye.
        /// </summary>
        public static ScoutSessionModel BuildEnablePilotSessionModel(int activeDriverId, int pilotDriverId, int drivingMinutes, int shiftMinutes, int eggregiousMinutes, int warningMinutes)
        {
            ScoutSessionModel model = new ScoutSessionModel() { CancelButtonText = "Cancel" };

            string currentTruckNumber = LogbookDatabase.Get<string>("Current", "TruckNumber", "");
            DateTime lastSync = LogbookDatabase.Get<DateTime>("LatestSynchTimeForTruck", currentTruckNumber, DateTime.Today.AddDays(-17));

            string line = SimpleEldCommandFactory.SetAuditAlarms(drivingMinutes, shiftMinutes, eggregiousMinutes, warningMinutes, pilotDriverId);
            AppHelperBase.Logger.Info(logTag, line);
            model.Commands.Add(new DoSimpleEldCommand(line));
            model.Commands.Add(new CommitQueuedToEld(activeDriverId, currentTruckNumber, CurrentTime.UtcNow));
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.RequestFluxOnOrAfter(lastSync), true));
            model.Commands.Add(new DownloadFluxFromEld(currentTruckNumber));
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.Integrity(false)));
            model.Commands.Add(new GoodbyeEld(200));
            return model;
        }
        public static ScoutSessionModel BuildDisablePilotSessionModel()
        {
            ScoutSessionModel model = new ScoutSessionModel() { CancelButtonText = "Cancel" };
            string currentTruckNumber = LogbookDatabase.Get<string>("Current", "TruckNumber", "");
            DateTime lastSync = LogbookDatabase.Get<DateTime>("LatestSynchTimeForTruck", currentTruckNumber, DateTime.Today.AddDays(-17));
            // All-zero alarm values, driver id included, are passed for the disable case.
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.SetAuditAlarms(0, 0, 0, 0, 0)));
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.RequestFluxOnOrAfter(lastSync), true));
            model.Commands.Add(new DownloadFluxFromEld(currentTruckNumber));
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.Integrity(false)));
            model.Commands.Add(new GoodbyeEld(200));
            return model;
        }
        /// <summary>
        /// Commits the driver's queued data, sets the personal-use alarm limits and then refreshes
        /// history since the last sync. A zero maximum means no limit, going by the parameter name.
        /// </summary>
        public static ScoutSessionModel BuildUnlockPersonalUseSessionModel(int driverId, DateTime commitAsOf, string reason, int minutesUntilDrivingMustStart, int unmovingMinutesToEnd, int maxMinutesAllowedOrZeroForInfinite)
        {
            ScoutSessionModel model = new ScoutSessionModel();
            DateTime utcNow = CurrentTime.UtcNow;
            model.CancelButtonText = "Cancel";

            string currentTruckNumber = LogbookDatabase.Get<string>("Current", "TruckNumber", "");
            DateTime lastSync = LogbookDatabase.Get<DateTime>("LatestSynchTimeForTruck", currentTruckNumber, DateTime.Today.AddDays(-17));
            model.Commands.Add(new CommitQueuedToEld(driverId, currentTruckNumber, commitAsOf));
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.SetPersonalUseAlarms(minutesUntilDrivingMustStart, unmovingMinutesToEnd, maxMinutesAllowedOrZeroForInfinite)));
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.RequestFluxOnOrAfter(lastSync), true));
            model.Commands.Add(new DownloadFluxFromEld(currentTruckNumber));
            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.Integrity(false)));
            model.Commands.Add(new GoodbyeEld(200));
            return model;
        }

        /// <summary>
        /// Commands run the firmware install in this order: version check, upload, verify, config,
        /// flash, then a 14-second wait for the reboot. After the ELD reappears, MoreCommands sets
        /// the truck number, sends any pending modem keys and says goodbye. The verify and upload
        /// retries depend on this index order.
        /// </summary>
        public static ScoutSessionModel BuildInstallFirmwareSessionModel(string serialNumber, string truckNumber, string firmwareFilename, string verifyCommand, string configCommand, string flashCommand)
        {
            ScoutSessionModel model = new ScoutSessionModel();

            model.CancelButtonText = "Cancel";
            model.SerialNumber = serialNumber;
            // The pending version is the firmware file name without its extension. The first step
            // compares it with the device's current version and stops early when they are equal.
            model.Commands.Add(new GetEldFirmwareVersion() { PendingFirmwareVersion = Path.GetFileNameWithoutExtension(firmwareFilename) });
            model.Commands.Add(new UploadFirmwareToEld() { Filename = firmwareFilename });
            model.Commands.Add(new VerifyEldFirmwareCommand(verifyCommand));
            model.Commands.Add(new ConfigEld(configCommand));
            model.Commands.Add(new FlashFirmwareToEldCommand(flashCommand));
            model.Commands.Add(new WaitForEld(14000));
            model.MoreCommands.Add(new SetTruck(SimpleEldCommandFactory.Truck(truckNumber)));

            if (LogbookDatabase.Get<bool>("ModemTodo", "ModemNeedsActivated", false))
            {
                var ein = LogbookDatabase.Get<string>("ModemTodo", "ModemEIN", "");
                var min = LogbookDatabase.Get<string>("ModemTodo", "ModemMIN", "");
                var mdn = LogbookDatabase.Get<string>("ModemTodo", "ModemMDN", "");
                model.MoreCommands.Add(new SetModemKeys(SimpleEldCommandFactory.Keys(ein, min, mdn)));
            }

            model.Commands.Add(new DoSimpleEldCommand(SimpleEldCommandFactory.Integrity(false)));
            model.MoreCommands.Add(new GoodbyeEld(200));
            return model;
        }

        /// <summary>
        /// Sends the given detach command and a goodbye, then waits 12 seconds for a reboot.
        /// MoreCommands stays empty, so if the ELD is not seen again the session still completes,
        /// as handled in the WaitForEld branch.
        /// </summary>
        public static ScoutSessionModel BuildDetachSessionModel(string serialNumber, string detachCommand)
        {
            ScoutSessionModel model = new ScoutSessionModel();

            model.CancelButtonText = "Cancel";
            model.SerialNumber = serialNumber;
            model.Commands.Add(new DoSimpleEldCommand(detachCommand));
            model.Commands.Add(new GoodbyeEld());
            model.Commands.Add(new WaitForEld(12000));
            return model;
        }
        #endregion CommunicateWithScout setups
    }
}
