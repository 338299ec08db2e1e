/*
 * Drives the home screen of an Android logbook. It builds a HomeScreenModel, subscribes to the
 * data-load, audit and duty-grid services taken from RootWorkItem, and re-raises their events to
 * views. Grid edits are written to LogbookDatabase before listeners hear of them, and timeline
 * appends are persisted only between a load's completion and the next load request. A one-minute
 * timer rolls the shared log range to a new day, and a change to that range forces a reload. Other
 * members build day-review certification data, raise notifications, run compliance audits, and
 * sync pending flux, documents, license and modem state with the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Linq.Expressions;
using System.Reflection;
using Eclipse.Logbook.Application.API;
using Eclipse.Logbook.Application.Events;
using Eclipse.Logbook.Application.Models.Devices;
using Eclipse.Logbook.Application.Models.Persons;
using Eclipse.Logbook.Application.Models.SupportingDocument;
using Eclipse.Logbook.Application.Models.Vehicles;
using Eclipse.Logbook.Application.Services;
using Eclipse.Logbook.Application.Services.Domain;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Async;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Mvc.Model;
using Eclipse.Logbook.OData;
using Eclipse.Logbook.Platform.Application.Services;
using Eclipse.Logbook.Platform.Application.Services.Domain;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Shared.Flux;
using Eclipse.Logbook.Shared.Validation.Types;
using Eclipse.Logbook.Types;
using Eclipse.Logbook.Types.Utility;
using PrireTo.Audit;
using Eclipse.Plugin;
using Eclipse.Plugin.Logging;
using Android.Content;
using OpenNETCF.IoC;
using Newtonsoft.Json;
using Eclipse.Plugin.Network;
using Eclipse.Mvc;
using System.Xml.Serialization;

namespace Eclipse.Logbook.Application.Controller
{
    public partial class HomeScreenController : MvcController<HomeScreenModel>, IDisposable
    {
        /// <summary>
        /// Category string passed to every logger.Debug call in this class.
        /// </summary>
        private const string LogbookTag = "logbook.homescreencontroller";
        /// <summary>
        /// Written as CommittedUtc on the synthetic duty moment that Audit adds for the current
        /// pilot; this class sets the value only there.
        /// </summary>
        private static readonly DateTime PersistedButNotCommited = new DateTime(2899, 12, 12);
        /// <summary>
        /// The shared DateRange stored under "CurrentLogRange" in RootWorkItem.Items, read in
        /// Initialize. Its Logs, FromUtc, From and MainDate drive reloads, certification and
        /// document purging.
        /// </summary>
        private DateRange currentLogRange;
        private DutyGridController _dutyGridController;
        /// <summary>
        /// Repository resolved in Initialize and nulled in Dispose. It is used to read the pending
        /// submit packet, delete a truck's history and push sample data.
        /// </summary>
        private EobrFluxRepository FluxRepository;
        private ILogger logger;
        /// <summary>
        /// Created and started in Initialize. Its Elapsed handler runs CheckForDayChange every 60
        /// seconds on a System.Timers.Timer thread rather than the UI thread.
        /// </summary>
        private System.Timers.Timer EveryMinuteTimer;
        public bool NowAuditRun;
        public DateTime? ForceSingleDateReview;

        /// <summary>
        /// Lazily resolves the grid controller from the service container on first read and hooks
        /// its four events once, because later reads return the cached field. Every read of this
        /// property goes through this path, including the reads in Dispose and HasSelection.
        /// </summary>
        private DutyGridController dutyGridController
        {
            get
            {
                if (_dutyGridController == null)
                {
                    _dutyGridController = RootWorkItem.Services.Get<DutyGridController>();
                    _dutyGridController.TimeSelectedChanged += dutyGridController_TimeSelectedChanged;
                    _dutyGridController.DataChanged += dutyGridController_DataChanged;
                    _dutyGridController.AfterDataChanged += dutyGridController_AfterDataChanged;
                    _dutyGridController.AfterTimeSelectedChanged += dutyGridController_AfterSelectionChanged;
                }
                return _dutyGridController;
            }
        }

        public static string CurrentFragment { get; set; }

        /// <summary>
        /// Persists grid edits before forwarding them, so DataChanged subscribers see a database
        /// that already reflects the change.
        /// </summary>
        void dutyGridController_DataChanged(object sender, LogbookTimelineDataChangeEventArgs e)
        {
            // The action comparison ignores case; any value other than "DELETE" is treated as a
            // save.
            if (e.Action.ToUpper() == "DELETE")
            {
                logger.Debug(LogbookTag, "DELETE - " + e.ChangedMoments.Count + " points.");
                foreach (DutyMoment d in e.ChangedMoments)
                {
                    logger.Debug(LogbookTag, "    " + d.TimestampUtc + " - " + d.DutyStatus);
                }
                // Deletes by the driver and the timestamp of the first changed moment only, so a
                // delete event must carry at least one moment; an empty list throws here.
                LogbookDatabase.DeleteUnCommitedDutyMoment(Model.DriverId, e.ChangedMoments[0].TimestampUtc);
            }
            else
            {
                logger.Debug(LogbookTag, "SAVE - " + e.ChangedMoments.Count + " points.");
                foreach (DutyMoment d in e.ChangedMoments)
                {
                    logger.Debug(LogbookTag, "    " + d.TimestampUtc + " - " + d.DutyStatus);
                }
                // Saves the whole list of changed moments for the model's driver.
                LogbookDatabase.SaveDutyMoments(Model.DriverId, e.ChangedMoments);
            }

            OnDataChanged(sender, e);
        }

        void dutyGridController_AfterDataChanged(object sender, LogbookTimelineDataChangeEventArgs e)
        {
            OnAfterDataChanged(sender, e);
        }

        void dutyGridController_TimeSelectedChanged(object sender, LogbookTimelineSelectionChangeEventArgs e)
        {
            OnSelectionChanged(sender, e);
        }

        void dutyGridController_AfterSelectionChanged(object sender, LogbookTimelineSelectionChangeEventArgs e)
        {
            OnAfterSelectionChanged(sender, e);
        }
        /// <summary>
        /// This On* method and the ones below raise their event only when it has a subscriber, and
        /// they pass the original sender through.
        /// </summary>
        public event EventHandler<LogbookTimelineDataChangeEventArgs> AfterDataChanged;
        internal void OnAfterDataChanged(object sender, LogbookTimelineDataChangeEventArgs e)
        {
            if (AfterDataChanged != null)
                AfterDataChanged(sender, e);
        }
        public event EventHandler<LogbookTimelineDataChangeEventArgs> DataChanged;
        internal void OnDataChanged(object sender, LogbookTimelineDataChangeEventArgs e)
        {
            if (DataChanged != null)
                DataChanged(sender, e);
        }
        public event EventHandler<LogbookTimelineSelectionChangeEventArgs> SelectionChanged;
        internal void OnSelectionChanged(object sender, LogbookTimelineSelectionChangeEventArgs e)
        {
            if (SelectionChanged != null)
                SelectionChanged(sender, e);
        }
        public event EventHandler<LogbookTimelineSelectionChangeEventArgs> AfterSelectionChanged;
        internal void OnAfterSelectionChanged(object sender, LogbookTimelineSelectionChangeEventArgs e)
        {
            if (AfterSelectionChanged != null)
                AfterSelectionChanged(sender, e);
        }
        public event EventHandler<DataLoadEventArgs> DataLoadRequested;
        /// <summary>
        /// Detaches timeline persistence before listeners hear of the load, so appends made while
        /// data is being reloaded are not written back to LogbookDatabase.
        /// </summary>
        internal void OnDataLoadRequested(object sender, DataLoadEventArgs e)
        {
            UnWireTimelines();
            if (DataLoadRequested != null)
                DataLoadRequested(sender, e);
        }
        public event EventHandler<DataLoadEventArgs> DataLoadCompleted;
        /// <summary>
        /// Re-attaches timeline persistence before notifying listeners, so any append they make in
        /// response is persisted.
        /// </summary>
        internal void OnDataLoadCompleted(object sender, DataLoadEventArgs e)
        {
            WireUpTimelines();
            if (DataLoadCompleted != null)
                DataLoadCompleted(sender, e);
        }
		public event EventHandler<DataLoadEventArgs> NoActiveDriverFound;
		internal void OnNoActiveDriverFound(object sender, DataLoadEventArgs args)
		{
			if (NoActiveDriverFound != null)
				NoActiveDriverFound(sender, args);
		}
		public event EventHandler<DataLoadEventArgs> ActiveTractorFound;
		internal void OnActiveTractorFound(object sender, DataLoadEventArgs args)
		{
			if (ActiveTractorFound != null)
				ActiveTractorFound(sender, args);
		}
		public event EventHandler<DataLoadEventArgs> NoActiveTractorFound;
		internal void OnNoActiveTractorFound(object sender, DataLoadEventArgs args)
		{
			if (NoActiveTractorFound != null)
				NoActiveTractorFound(sender, args);
		}
		public event EventHandler<DataLoadEventArgs> CorruptFluxFileError;
		internal void OnCorruptFluxFileError(object sender, DataLoadEventArgs args)
		{
			if (CorruptFluxFileError != null)
				CorruptFluxFileError(sender, args);
		}

        /// <summary>
        /// Any property change on the shared log range forces a reload without a server sync.
        /// </summary>
        private void CurrentLogRange_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            LoadData(true, false, "HomeController.CurrentLogRangePropertyChanged", false);
        }

        /// <summary>
        /// Stops the timer first so CheckForDayChange cannot fire during teardown. It then detaches
        /// the audit, range, load-service and grid handlers, drops timeline persistence and finally
        /// disposes the model.
        /// </summary>
        public override void Dispose()
        {
            EveryMinuteTimer.Stop();
            EveryMinuteTimer = null;
            if (auditService != null)
            {
                // Removing a newly built delegate works because delegate equality compares target
                // and method, not instance identity.
                auditService.AuditCompleted -= new EventHandler<AuditEventArgs>(auditService_AuditCompleted);
                auditService = null;
            }
            if (currentLogRange != null)
            {
                currentLogRange.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(CurrentLogRange_PropertyChanged);
                currentLogRange = null;
            }
            if (dataLoadService != null)
            {
                dataLoadService.DataLoadCompleted -= new EventHandler<DataLoadEventArgs>(dataLoadService_DataLoadCompleted);
                dataLoadService.DataLoadRequested -= new EventHandler<DataLoadEventArgs>(dataLoadService_DataLoadRequested);
                dataLoadService.NoActiveDriverFound -= new EventHandler<DataLoadEventArgs>(dataLoadService_NoActiveDriverFound);
                dataLoadService.NoActiveTractorFound -= new EventHandler<DataLoadEventArgs>(dataLoadService_NoActiveTractorFound);
                dataLoadService.ActiveTractorFound -= new EventHandler<DataLoadEventArgs>(dataLoadService_ActiveTractorFound);
                dataLoadService = null;
            }

            // This reads the lazy property, which resolves and hooks the grid controller if it was
            // never touched before the handlers are removed.
            if (dutyGridController != null)
            {
                dutyGridController.TimeSelectedChanged -= dutyGridController_TimeSelectedChanged;
                dutyGridController.DataChanged -= dutyGridController_DataChanged;
                dutyGridController.AfterDataChanged -= dutyGridController_AfterDataChanged;
                dutyGridController.AfterTimeSelectedChanged -= dutyGridController_AfterSelectionChanged;
            }

            FluxRepository = null;
            // Must run before Model is cleared below, because it dereferences the model's
            // timelines.
            UnWireTimelines();

            if (Model != null)
            {
                // Cleared before the model itself is disposed.
                Model.DutyRowManager = null;

                if (Model != null)
                {
                    Model.Dispose();
                    Model = null;
                }
            }
            base.Dispose();
        }

        /// <summary>
        /// Order matters here. The model must exist before DutyRowManager is assigned and before
        /// any load event reaches handlers that read Model, and the log range must be read before
        /// its PropertyChanged handler is attached.
        /// </summary>
        public override void Initialize(Dictionary<string, object> parameters)
        {
            Model = new HomeScreenModel();
            // Cast to DateRange, so the item stored under this key must be a DateRange.
            currentLogRange = (DateRange)RootWorkItem.Items["CurrentLogRange"];
            dataLoadService = RootWorkItem.Services.Get<DataLoadService>();
            dataLoadService.DataLoadCompleted += new EventHandler<DataLoadEventArgs>(dataLoadService_DataLoadCompleted);
            dataLoadService.DataLoadRequested += new EventHandler<DataLoadEventArgs>(dataLoadService_DataLoadRequested);
            dataLoadService.NoActiveDriverFound += new EventHandler<DataLoadEventArgs>(dataLoadService_NoActiveDriverFound);
            dataLoadService.NoActiveTractorFound += new EventHandler<DataLoadEventArgs>(dataLoadService_NoActiveTractorFound);
            dataLoadService.ActiveTractorFound += new EventHandler<DataLoadEventArgs>(dataLoadService_ActiveTractorFound);
            // CorruptFluxFileError is forwarded through OnCorruptFluxFileError in the same way as
            // the other load events.
            dataLoadService.CorruptFluxFileError += new EventHandler<DataLoadEventArgs>(dataLoadService_CorruptFluxFileError);

            auditService = RootWorkItem.Services.Get<AuditService>();
            auditService.AuditCompleted += new EventHandler<AuditEventArgs>(auditService_AuditCompleted);
            // Resets the audit service right after subscribing, so the controller starts from a
            // fresh audit state.
            auditService.Reset();

            FluxRepository = RootWorkItem.Services.Get<EobrFluxRepository>();
            logger = ServiceLocator.Logger;
            // Removing before adding keeps a single subscription even if Initialize runs again
            // against the same shared range.
            currentLogRange.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(CurrentLogRange_PropertyChanged);
            currentLogRange.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(CurrentLogRange_PropertyChanged);

            // Builds the duty row manager from the code list "1,2,3,4"; FindByCode and
            // GetUserSelectableStatuses later resolve statuses against it.
            Model.DutyRowManager = new DutyRowManager("1,2,3,4");
            // 60000 ms is one minute. The handler only compares dates, so a day rollover is picked
            // up within about a minute.
            EveryMinuteTimer = new System.Timers.Timer(60000);
            EveryMinuteTimer.Elapsed += (sender, args) => { CheckForDayChange(); };
            EveryMinuteTimer.Start();
        }

        /// <summary>
        /// Hooks each model timeline's AppendNotify to the matching generic
        /// LogbookDatabase.OnTimelineAppend, so appended entries are persisted. Unwiring first
        /// keeps a single subscription per timeline when loads complete more than once.
        /// </summary>
        private void WireUpTimelines()
        {
            UnWireTimelines();
            Model.TractorTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineTractor>);
            Model.SignatureTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineSignature>);
            Model.CodriverTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineCodriver>);
            Model.PreTripSettingsTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelinePreTrip>);
            Model.PostTripSettingsTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelinePostTrip>);
            Model.PersonalUseRequestsTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelinePersonalUseRequest>);
            Model.EditedMomentsTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineEditedMoment>);
            Model.JurisdictionsTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineJurisdiction>);
            Model.NotationsTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineNotation>);
            Model.LocationsTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineLocation>);
            Model.EditAuthorizations.AppendNotify += new EventHandler<AppendNotifyEditAuthorizationEventArgs>(LogbookDatabase.OnEditAuthorizationAppend);
            Model.TrailerTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineTrailer>);
            Model.CrewTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineCrew>);
            Model.PilotTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelinePilot>);
            Model.PersonalUsesTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelinePersonalUse>);
			Model.SensorFailureTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineSensorFailure>);
            Model.ShippingDocumentTimeline.AppendNotify += new EventHandler<AppendNotifyTimelineEventArgs>(LogbookDatabase.OnTimelineAppend<TimelineShippingDocument>);
        }

        /// <summary>
        /// Detaches the persistence handlers that WireUpTimelines attached. Removing a handler that
        /// is not attached does nothing, so this can be called at load start, on re-wire and on
        /// dispose.
        /// </summary>
        private void UnWireTimelines()
        {
            Model.TractorTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineTractor>;
            Model.SignatureTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineSignature>;
            Model.CodriverTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineCodriver>;
            Model.PersonalUsesTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineSignature>;
            Model.PreTripSettingsTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelinePreTrip>;
            Model.PostTripSettingsTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelinePostTrip>;
            Model.EditedMomentsTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineEditedMoment>;
            Model.PersonalUseRequestsTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelinePersonalUseRequest>;
            Model.JurisdictionsTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineJurisdiction>;
            Model.NotationsTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineNotation>;
            Model.LocationsTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineLocation>;
            Model.EditAuthorizations.AppendNotify -= LogbookDatabase.OnEditAuthorizationAppend;
            Model.TrailerTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineTrailer>;
            Model.CrewTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineCrew>;
            Model.ShippingDocumentTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineShippingDocument>;
			Model.SensorFailureTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelineSensorFailure>;
            Model.PilotTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelinePilot>;
            Model.PersonalUsesTimeline.AppendNotify -= LogbookDatabase.OnTimelineAppend<TimelinePersonalUse>;
        }


        private DataLoadService dataLoadService { get; set; }

        /// <summary>
        /// A forced reload empties the model's flux before the service is asked to load, so the
        /// load starts from an empty flux. The async callback is empty; the controller reacts
        /// through the service events it subscribed to in Initialize.
        /// </summary>
        public void LoadData(bool shouldForceReload, bool shouldSyncWithScout, string triggeredBy, bool loadUnidentifiedDriverProfile = false)
        {
            var options = new DataLoadOptions
            {
                ShouldForceReload = shouldForceReload,
                ShouldSyncWithScout = shouldSyncWithScout,
                TriggeredBy = triggeredBy,
                LoadUnidentifiedDriverProfile = loadUnidentifiedDriverProfile
            };

            if (shouldForceReload)
            {
                Model.Flux.Clear();
            }

            dataLoadService.Load(options, Model.DataLoadResults).ExecuteAsync(results =>
            {
            });
        }

        /// <summary>
        /// Loads one specific session without forcing a reload or syncing, using the truck number
        /// stored under Current/TruckNumber (empty when none is stored). afterWireUpData is handed
        /// to the service unchanged.
        /// </summary>
        public void LoadLatestScoutSession(string sessionId, string triggeredBy, Action afterWireUpData)
        {
            var currentTractor = LogbookDatabase.Get<string>("Current", "TruckNumber", "");
            var options = new DataLoadOptions { ActiveTractor = currentTractor, LoadSessionId = sessionId, ShouldForceReload = false,
                ShouldSyncWithScout = false, TriggeredBy = triggeredBy };
            dataLoadService.LoadLatestScoutSession(options, Model.DataLoadResults, afterWireUpData);
        }

		void dataLoadService_ActiveTractorFound(object sender, DataLoadEventArgs e)
		{
			OnActiveTractorFound(sender, e);
		}
		void dataLoadService_NoActiveTractorFound(object sender, DataLoadEventArgs e)
		{
			OnNoActiveTractorFound(sender, e);
		}
		void dataLoadService_NoActiveDriverFound(object sender, DataLoadEventArgs e)
		{
			OnNoActiveDriverFound(sender, e);
		}

		void dataLoadService_DataLoadRequested(object sender, DataLoadEventArgs e)
        {
            OnDataLoadRequested(sender, e);
        }

        void dataLoadService_DataLoadCompleted(object sender, DataLoadEventArgs e)
        {
            OnDataLoadCompleted(sender, e);
        }

		void dataLoadService_CorruptFluxFileError(object sender, DataLoadEventArgs e)
		{
			OnCorruptFluxFileError(sender, e);
		}

        /// <summary>
        /// Runs on the timer thread once a minute. MainDate is assigned only when the date differs
        /// from today, so the range changes at most once per day; if that assignment raises
        /// PropertyChanged, CurrentLogRange_PropertyChanged forces a reload.
        /// </summary>
        public void CheckForDayChange()
        {
            if (currentLogRange.MainDate != CurrentTime.Today)
            {
               currentLogRange.MainDate = CurrentTime.Today;
            }
        }

        /// <summary>
        /// The minute at which a live duty change is written: the current UTC time without seconds,
        /// moved one minute later when the history shows driving at that minute. For example, at
        /// 14:32:45 with no driving the result is 14:32; if the history shows driving at 14:32 it
        /// is 14:33.
        /// </summary>
        public DateTime EditableMinuteUtc
        {
            get
            {
                var now = CurrentTime.UtcNow.WithoutSeconds();
                if (!dutyGridController.History.IsDrivingAt(now))
                {
                    return now;
                }
                return now.AddMinutes(1);
            }
        }

        /// <summary>
        /// Pausing, Stopping and Destroying all do the same thing: they flag the model as being
        /// destroyed, and do nothing when there is no model, for example after Dispose.
        /// </summary>
        public void Pausing()
        {
            if (Model != null)
            {
                Model.Destroying = true;
            }
        }

        public void Stopping()
        {
            if (Model != null)
            {
                Model.Destroying = true;
            }
        }

        public void Destroying()
        {
            if (Model != null)
            {
                Model.Destroying = true;
            }
        }

        /// <summary>
        /// Reading the lazy property resolves and hooks the grid controller if needed, so this
        /// getter can itself set up the grid event wiring.
        /// </summary>
        public bool HasSelection
        {
            get { return dutyGridController == null ? false : dutyGridController.HasSelection; }
        }

        /// <summary>
        /// Falls back to the current UTC time when nothing is selected on the grid.
        /// </summary>
        public DateTime SelectedTimestamp
        {
            get
            {
                if (dutyGridController.HasSelection)
                {
                    return dutyGridController.SelectedMoment.TimestampUtc;
                }
                return CurrentTime.UtcNow;
            }
        }

        public DutyMoment SelectionEndPoint
        {
            get
            {
                return dutyGridController.SelectionEndPoint;
            }
        }

        public void ClearSelection()
        {
            dutyGridController.ClearSelection();
        }

        AuditService auditService { get; set; }

        /// <summary>
        /// Stores the results on the model and sets AuditComplete before forwarding, so
        /// AuditCompleted subscribers can read Model.AuditResults.
        /// </summary>
        void auditService_AuditCompleted(object sender, AuditEventArgs e)
        {
            logger.Debug(LogbookTag, "HomeScreenController.AuditComplete()");
            Model.AuditResults = e.AuditResults;
            Model.AuditComplete = true;
            OnAuditCompleted(sender, e);
        }

        public event EventHandler<AuditEventArgs> AuditCompleted;
        internal void OnAuditCompleted(object sender, AuditEventArgs args)
        {
            if (AuditCompleted != null)
                AuditCompleted(sender, args);
        }

        /// <summary>
        /// Gathers the duty moments for the current log range, through ItemsInRangeWithFirstPrior,
        /// along with the jurisdictions in that range. It adds a synthetic status 3 moment at the
        /// current pilot entry's timestamp and hands everything to the audit service. Results come
        /// back through auditService_AuditCompleted, and nothing happens when Model is null.
        /// </summary>
        public void Audit(DateTime asOf, bool doCurrentStats, bool doForcasting, bool doViolations)
        {
            var doAudit = Model == null ? false : true;
            if (!doAudit)
            {
                return;
            }

            // Resolves the grid controller directly from the container, not through the lazy
            // property, so this call does not hook the grid events.
            var dutyGridController = RootWorkItem.Services.Get<DutyGridController>();
            var logRange = (DateRange)RootWorkItem.Items["CurrentLogRange"];
            var dutyMoments = new List<DutyMoment>();
            dutyMoments = dutyGridController.History.ItemsInRangeWithFirstPrior(logRange.FromUtc, logRange.ToUtc);
            var jurisdictions = Model.JurisdictionsTimeline.SettingsInRange(logRange.FromUtc, logRange.ToUtc);

            // Stick in a duty moment for the current pilot driver
            var currentPilotTimelineEntry = Model.GetCurrentPilot();
            // Added only when the model reports a current pilot entry; the moment takes that
            // entry's timestamp and the marker commit time.
            if (currentPilotTimelineEntry != null)
            {
                dutyMoments.Add(new DutyMoment
                {
                    DriverId = Model.DriverId,
                    CommittedUtc = PersistedButNotCommited,
                    TimestampUtc = currentPilotTimelineEntry.TimestampUtc,
                    DutyStatus = 3
                });
            }
            // AddDrivingToEnd is always set here, and the model's previous AuditResults are passed
            // in along with the new options.
            var options = new AuditOptions
            {
                AuditAsOf = asOf,
                Driver = Model.DriverId.ToString(),
                AddDrivingToEnd = true,
                AuditForCurrentStats = doCurrentStats,
                AuditForForcast = doForcasting,
                AuditForViolations = doViolations,
                DutyMoments = dutyMoments,
                Jurisdictions = jurisdictions,
                LogStartTime = CalculateLogStartTime(),
				AuditResults = Model.AuditResults
            };

            auditService.Audit(options, "HomeScreenController.Audit()");
        }

        /// <summary>
        /// IsResting and CurrentStatus both read the history at EditableMinuteUtc, the same minute
        /// a live switch would write to.
        /// </summary>
        public bool IsResting()
        {
            return dutyGridController.History.IsRestingAt(EditableMinuteUtc);
        }

        public int CurrentStatus()
        {
            return dutyGridController.History.StatusAt(EditableMinuteUtc);
        }

        /// <summary>
        /// Treats status 0 as no status, the same way the edited-moment description treats a 0 code
        /// as absent.
        /// </summary>
        public bool HasDutyStatusAtStartOfRange()
        {
            return dutyGridController.History.StatusAt(currentLogRange.FromUtc) != 0;
        }

		/// <summary>
		/// Sends an enable-pilot session to the device and loads the returned session; nothing is
		/// loaded when the returned id is null or empty. The builder receives the minutes in its
		/// own order: driving, shift, egregious, warning.
		/// </summary>
		private void enablePilot(int pilotDriverId, int drivingMinutes, int egregiousMinutes, int shiftMinutes, int warningMinutes)
		{
			AppHelperBase.CommunicateWithEld(CommunicateWithScoutController.BuildEnablePilotSessionModel(Model.DriverId, pilotDriverId, drivingMinutes, shiftMinutes, egregiousMinutes, warningMinutes), sessionId =>
			{
				if (!string.IsNullOrEmpty(sessionId))
				{
					LoadLatestScoutSession(sessionId, "EnablePilotNewScoutSessionLoaded", () =>
					{
					});
				}
			});
		}

		/// <summary>
		/// afterDisablePilot is passed on only through LoadLatestScoutSession, so this method does
		/// not call it when the device returns no session id.
		/// </summary>
		private void disablePilot(Action afterDisablePilot)
		{
			AppHelperBase.CommunicateWithEld(CommunicateWithScoutController.BuildDisablePilotSessionModel(), sessionId =>
			{
				if (!string.IsNullOrEmpty(sessionId))
				{
					LoadLatestScoutSession(sessionId, "DisablePilotNewScoutSessionLoaded", afterDisablePilot);
				}
			});
		}

        /// <summary>
        /// Status 3 is rejected outright, as the inline note says. When the driver is the current
        /// pilot, pilot mode is ended first and the new moment is written inside the callback. The
        /// status change therefore waits on the device round trip and is skipped when no session id
        /// comes back.
        /// </summary>
        public void LiveSwitchDutyStatus(int newDutyStatus)
        {
            if (newDutyStatus == 3) // Should never switch TO driving... this is for safety.
            {
                return;
            }
            if (Model.IsCurrentPilot())
            {
                EndDriving(new Action(() => {
                    // EditableMinuteUtc is read when the callback runs, so the timestamp reflects
                    // the time after pilot mode ended, not the time of the request.
                    var newMoment = new DutyMoment
                    {
                        DriverId = Model.DriverId,
                        TimestampUtc = EditableMinuteUtc,
                        DutyStatus = newDutyStatus,
                        WasAddedLive = true
                    };
                    dutyGridController.SetOne(newMoment);

                }));
            }
            else
            {
                // The non-pilot path writes the live moment to the grid at once, at the current
                // editable minute.
                var newMoment = new DutyMoment
                {
                    DriverId = Model.DriverId,
                    TimestampUtc = EditableMinuteUtc,
                    DutyStatus = newDutyStatus,
                    WasAddedLive = true
                };
                dutyGridController.SetOne(newMoment);
            }
        }

        /// <summary>
        /// Sends the personal-use unlock to the device with the current UTC time and loads whatever
        /// session id comes back. The four limits are passed through unchanged.
        /// </summary>
        public void UnlockPersonalUse(string reason, int minutesUntilDrivingMustStart, int unmovingMinutesToEnd, int maxMinutesAllowedOrZeroForInfinite)
        {

            AppHelperBase.CommunicateWithEld(CommunicateWithScoutController.BuildUnlockPersonalUseSessionModel(Model.DriverId, CurrentTime.UtcNow, 
                reason, minutesUntilDrivingMustStart, unmovingMinutesToEnd, maxMinutesAllowedOrZeroForInfinite), sessionId =>
            {
                LoadLatestScoutSession(sessionId, "Unlock PersonalUse", () =>
                {
                });
            });
        }

        /// <summary>
        /// UnlockDriving and EndDriving are thin wrappers over the pilot enable and disable round
        /// trips.
        /// </summary>
        public void UnlockDriving(int drivingMinutes, int egregiousMinutes, int shiftMinutes, int warningMinutes)
        {
            enablePilot(Model.DriverId, drivingMinutes, egregiousMinutes, shiftMinutes, warningMinutes);
        }

        public void EndDriving(Action afterDisablePilot)
        {
            disablePilot(afterDisablePilot);
        }

        public void Undo()
        {
            dutyGridController.Undo();
        }

        public void Redo()
        {
            dutyGridController.Redo();
        }

        public void MakeSampleSoftScoutData()
        {
            FluxRepository.PushFakeFluxInPlace();
        }

        public void StartPreTripInspection()
        {
        }

        /// <summary>
        /// Records the given status on the pre-trip timeline at the current UTC time;
        /// FinishPostTripInspection records the fixed value "Complete" the same way.
        /// </summary>
        public void FinishPreTripInspection(string status)
        {
            Model.PreTripSettingsTimeline.Set(CurrentTime.UtcNow, status);
        }

        public void StartPostTripInspection()
        {
        }

        public void FinishPostTripInspection()
        {
            Model.PostTripSettingsTimeline.Set(CurrentTime.UtcNow, "Complete");
        }

        public string CurrentTruckNumber
        {
            get
            {
                return LogbookDatabase.Get<string>("Current", "TruckNumber", "");
            }
        }

        /// <summary>
        /// Signs by writing the current UTC time, in flux time format, at the chosen day's
        /// DayStartUtc; GetLatestCertifiedSignatureForDay reads signatures back at that exact
        /// timestamp. Single throws unless exactly one day in the log range has the model's
        /// LogDate.
        /// </summary>
        public void SignLog(DayReviewModel model)
        {
            var logDate = currentLogRange.Logs.Single(x => x.LocalDate == model.LogDate);
            Model.SignatureTimeline.Set(logDate.DayStartUtc, BriefTimeFormats.ToFluxTime(CurrentTime.UtcNow));
        }

        /// <summary>
        /// Builds only the signature state and compares the first unsigned day with today. Because
        /// fillSignatures ends its span on today, the result is false only when today is the first
        /// unsigned day, which means every earlier day in the span is certified.
        /// </summary>
        public bool NeedsCertification()
        {
            var model = new DayReviewModel();
            fillSignatures(model);
            return model.FirstCertifiableDate != CurrentTime.Now.Date;
        }

        /// <summary>
        /// Returns the index of the signature whose LocalDay equals LogDate, or the last index when
        /// none matches; with an empty list that is -1.
        /// </summary>
        private int findSignatureSlotFor(DayReviewModel model)
        {
            int slot = -1;
            for (int c = 0; c < model.LogSignatures.Count; c++)
            {
                if (model.LogSignatures[c].LocalDay == model.LogDate)
                {
                    slot = c;
                    break;
                }
            }
            if (slot == -1)
            {
                slot = model.LogSignatures.Count - 1;
            }
            return slot;
        }

        /// <summary>
        /// Fills the form-and-manner section for model.LogDate. The day's window runs from
        /// DayStartUtc to DayFinishUtc and is cut off at the current time, so today's figures cover
        /// only the elapsed part of the day.
        /// </summary>
        private void fillFormAndManner(DayReviewModel model)
        {
            model.DriverNameAndId = Model.DriverFullNameAndId();

            var log = currentLogRange.Logs.Single(x => x.LocalDate == model.LogDate);
            var fromUtc = log.DayStartUtc;
            var toUtc = log.DayFinishUtc;
            if (toUtc > CurrentTime.UtcNow)
            {
                toUtc = CurrentTime.UtcNow;
            }
            model.Miles = dutyGridController.GetDistanceBetween(fromUtc, toUtc).OdometerMiles;
            // The TimeSpan format "hh" gives the hour count as two digits with no sign, so an
            // offset of minus five hours shows as "05".
            model.TimeZoneOffset = CurrentTime.TimeOffsetFromUtc(currentLogRange.Timezone).ToString("hh");

            model.Tractors = Model.TractorTimeline.UniqueSettingsInRange(fromUtc, toUtc);
            model.Trailers = Model.TrailerTimeline.UniqueSettingsInRange(fromUtc, toUtc);
            model.CoDrivers = Model.CodriverTimeline.UniqueSettingsInRange(fromUtc, toUtc);
            model.ShipDocs = Model.ShippingDocumentTimeline.UniqueSettingsInRange(fromUtc, toUtc);
            model.Remarks = Model.NotationsTimeline.UniqueSettingsInRange(fromUtc, toUtc);
            // Edits are grouped into batches by time of edit; see editedMomentsDisplayInfo.
            model.LockedDutyEdits = editedMomentsDisplayInfo(fromUtc, toUtc, Model.Timezone);

            // Each total becomes "Description:total", using the duty row description for the
            // status code and the daily total string of the time value.
            foreach (var ac in dutyGridController.History.GetDutyStatusTotalsForRange(fromUtc, toUtc, Model.DutyRowManager.GetUserSelectableStatuses()))
            {
                model.DutyTotals.Add(string.Format("{0}:{1}", Model.DutyRowManager.FindByCode(ac.Key).Description, ac.Value.ToDailyTotalString()));
            }
        }

        /// <summary>
        /// Decodes an edited-moment value by position: the first 14 characters are the time of the
        /// edit in flux time format, character 14 is the previous status code and character 15 is
        /// the new one. For example, 14 time characters followed by "03" read as previous 0 and new
        /// 3, giving "Add " plus the description for code 3. "30" gives "Del …", and "31" gives
        /// "Changed … to …".
        /// </summary>
        private EditedMomentDisplay TimelineEditedMomentToEditedMomentDisplay(TimelineEditedMoment moment, string timezone)
        {
            var e = new EditedMomentDisplay();
            e.TimeOfEditUtc = moment.Value.Substring(0, 14).ToFluxTime();
            e.EditedTime = CurrentTime.UtcToLocal(moment.TimestampUtc, timezone);
            // The custom format "hh:mmt" gives a 12-hour time with a one-letter designator,
            // lowercased here, such as "02:05p".
            e.EditedTimeDisplay = e.EditedTime.ToString("hh:mmt").ToLower();
            var prevDutyStat = Convert.ToInt16(moment.Value.Substring(14, 1));
            var newDutyStat = Convert.ToInt16(moment.Value.Substring(15, 1));
            if (prevDutyStat == 0)
            {
                e.Description = "Add " + Model.DutyRowManager.FindByCode(newDutyStat).Description;
            }
            else if (newDutyStat == 0)
            {
                e.Description = "Del " + Model.DutyRowManager.FindByCode(prevDutyStat).Description;
            }
            else
            {
                e.Description = "Changed " + Model.DutyRowManager.FindByCode(prevDutyStat).Description + " to " + Model.DutyRowManager.FindByCode(newDutyStat).Description;
            }

            return e;
        }

        /// <summary>
        /// Groups the edits in a range into batches that share the same time of edit, oldest batch
        /// first, with each batch sorted by edited time. When an edit authorization exists for
        /// exactly that time of edit, its reason is copied onto every item in the batch.
        /// </summary>
        private List<List<EditedMomentDisplay>> editedMomentsDisplayInfo(DateTime from, DateTime to, string timezone)
        {
            var editedMoments = Model.EditedMomentsTimeline.SettingsInRange(from, to);
            var momentList = new List<EditedMomentDisplay>();
            foreach (TimelineEditedMoment editmoment in editedMoments)
            {
                momentList.Add(TimelineEditedMomentToEditedMomentDisplay(editmoment, timezone));
            }
            // GroupBy followed by First keeps one representative per distinct edit time; that item
            // serves only as the batch key in the loop below.
            var trueEditedMoments = momentList.GroupBy(ea => ea.TimeOfEditUtc).Select(group => group.First()).OrderBy(ea => ea.TimeOfEditUtc).ToList();   // Get a list of only the first moment in each edit group

            var toReturn = new List<List<EditedMomentDisplay>>();
            foreach (EditedMomentDisplay editBatch in trueEditedMoments)
            {
                var innerList = momentList.Where(m => { return m.TimeOfEditUtc == editBatch.TimeOfEditUtc; }).OrderBy(ea => ea.EditedTime).ToList();
                var foundAuth = Model.EditAuthorizations.FindExactByTimeOfEdit(editBatch.TimeOfEditUtc);
                if (foundAuth != null)
                {
                    foreach (var item in innerList)
                    {
                        item.Reason = foundAuth.Reason;
                    }
                }
                toReturn.Add(innerList);
            }

            return toReturn;
        }

        /// <summary>
        /// Builds one LogSignature per enforcement day, oldest first and ending on today. With
        /// EnforcementDays = 7 and today being day 10 of a month, oldestLogDate is day 4 and the
        /// loop covers days 4 through 10. FirstCertifiableDate is the earliest day without a valid
        /// signature, and it stays DateTime.MinValue when every day is signed.
        /// </summary>
        private void fillSignatures(DayReviewModel model)
        {
            var oldestLogDate = CurrentTime.Today.AddDays(1).AddDays(-Model.EnforcementDays);  // So enforcementDays = 7 = 6 days ago + Today
            model.FirstCertifiableDate = DateTime.MinValue;
            for (int c = 0; c < Model.EnforcementDays; c++)
            {
                var curDay = oldestLogDate.AddDays(c);
                // Indexes currentLogRange.Logs by position, so the log range must hold at least
                // EnforcementDays entries, oldest first, in the same order as the computed days.
                var sig = GetLatestCertifiedSignatureForDay(currentLogRange.Logs[c].DayStartUtc);
                DateTime? signed = null;
                if (sig != null)
                {
                    signed = StringToFluxTime(sig.Value);
                    // A signature stops counting once any edit in that day was made at or after
                    // the signing time, so an edited day needs to be certified again.
                    if (EditedSinceCertified(curDay, signed))
                        signed = null;
                }
                if (signed == null)
                {
                    if (model.FirstCertifiableDate == DateTime.MinValue)
                    {
                        model.FirstCertifiableDate = curDay;
                    }
                }
                model.LogSignatures.Add(new LogSignature { CertifiedAt = signed, LocalDay = curDay });
            }
        }

        /// <summary>
        /// Of all signatures stored at exactly this timestamp, keeps the one whose value is the
        /// latest flux time; because the comparison is &gt;=, a later entry wins a tie. Returns
        /// null when there are none.
        /// </summary>
        private TimelineSignature GetLatestCertifiedSignatureForDay(DateTime curDay)
        {
            var r = Model.SignatureTimeline.SettingsAtExact(curDay);
            TimelineSignature sig = null;
            foreach (var sg in r)
            {
                if (sig == null)
                    sig = sg;
                if (sg.Value.ToFluxTime() >= sig.Value.ToFluxTime())
                    sig = sg;
            }
            return sig;
        }

        /// <summary>
        /// Looks for edited moments between curDay and one second before the next day whose time of
        /// edit is at or after certifiedAt. With no certification time there is nothing to
        /// invalidate, so the result is false.
        /// </summary>
        private bool EditedSinceCertified(DateTime curDay, DateTime? certifiedAt)
        {
            if (!certifiedAt.HasValue)
            {
                return false;
            }
            return Model.EditedMomentsTimeline.SettingsInRange(curDay, curDay.AddDays(1).AddSeconds(-1)).Any(moment =>
            {
                return moment.TimeOfEditUtc >= certifiedAt.Value;
            });
        }

        /// <summary>
        /// Parses a signature value. An all-digit string is read as flux time, any other string
        /// that DateTime can parse is used directly, and anything else becomes DateTime.MaxValue,
        /// which still counts as certified but has no time to show. Null or empty gives null,
        /// meaning unsigned.
        /// </summary>
        private DateTime? StringToFluxTime(string dateTimeStr)
        {
            if (String.IsNullOrEmpty(dateTimeStr))
                return null;

            long unusedLong = 0;
            if (long.TryParse(dateTimeStr, out unusedLong))
            {
                return dateTimeStr.ToFluxTime();
            }

            var unusedDateTime = DateTime.MaxValue;
            if (DateTime.TryParse(dateTimeStr, out unusedDateTime))
            {
                return unusedDateTime;
            }

            return DateTime.MaxValue;
        }

        /// <summary>
        /// Sets the certify button and prompt for the day being shown. The newest day in the span
        /// can never be certified and is labelled as not ended, and enforcement mode also blocks
        /// certifying. Single throws when LogDate is not among the signature days.
        /// </summary>
        private void setUIOptions(DayReviewModel model)
        {
            var renderingSignature = model.LogSignatures.Single(x => x.LocalDay == model.LogDate);

            model.IsCertified = renderingSignature.CertifiedAt.HasValue;
            model.CanCertify = !model.IsCertified && !IsEnforcementMode();

            if (renderingSignature.LocalDay == model.LogSignatures.Max(x => x.LocalDay))
            {
                model.SignaturePrompt = "Day has not ended";
                model.CanCertify = false;
                return;
            }
            if (!renderingSignature.CertifiedAt.HasValue)
            {
                model.SignaturePrompt = "Not Certified";
                return;
            }

            model.SignaturePrompt = "Certified";
            // The DateTime.MaxValue case from StringToFluxTime shows "Certified" with no time.
            // Otherwise the signing time is converted to the model's timezone and appended as a
            // short date and time, lowercased.
            if (renderingSignature.CertifiedAt.HasValue && renderingSignature.CertifiedAt.Value != DateTime.MaxValue)
            {
                var localSigned = TimeLocalizer.UtcToLocal(Model.Timezone, (DateTime)renderingSignature.CertifiedAt);
                model.SignaturePrompt += string.Format(" at {0:d} {0:t}", localSigned).ToLower();
            }
        }

        /// <summary>
        /// Signatures must be filled first: they supply FirstCertifiableDate, which replaces a
        /// logDate of DateTime.MinValue, and the LogSignatures list that setUIOptions reads. The
        /// chosen date must match a log in the current range, or fillFormAndManner throws.
        /// </summary>
        public DayReviewModel GetCertifyDisplayData(DateTime logDate)
        {
            var model = new DayReviewModel();
            fillSignatures(model);

            if (logDate == DateTime.MinValue)
            {
                logDate = model.FirstCertifiableDate;
            }
            model.LogDate = logDate;

            fillFormAndManner(model);
            setUIOptions(model);
            return model;
        }

        /// <summary>
        /// Skips the last signature, which is today, and adds a "certify" notification for each
        /// earlier day without a certification time, so several uncertified days add several
        /// notifications.
        /// </summary>
        public void CheckForMissingSignatures()
        {
            var today = CurrentTime.Today;
            var certReviewModel = GetCertifyDisplayData(today);
            for (int c = 0; c < certReviewModel.LogSignatures.Count - 1; c++)
            {
                var item = certReviewModel.LogSignatures[c];
                if (item.CertifiedAt != null)
                    continue;

                // We have at least one missing cert.
                RootWorkItem.Services.Get<NotificationService>().Add(new NotificationItem()
                {
                    Keyword = "certify",
                    Priority = NotificationPriority.Normal,
                    Description = "You have uncertified logs.",
                    Destination = "DayReview"
                });
            }
        }

        /// <summary>
        /// Notifies when a pending duty change with status 3 is not matched by status 3 in the
        /// history both at its timestamp and one second earlier. For example, a change at 08:00
        /// where the history shows 3 from 07:30 onward is matched and raises nothing. If the
        /// history only turns 3 at 08:00, the check at 07:59:59 fails and the notification is
        /// added.
        /// </summary>
        public void CheckForUnassignedDriving()
        {
            if (Model.UnaccountedDutyChanges.Count > 0)
            {
                var showNotification = false;
                foreach (var dutyMoment in Model.UnaccountedDutyChanges)
                {
                    if (dutyMoment.DutyStatus == 3)
                    {
                        if (dutyGridController.History.StatusAt(dutyMoment.TimestampUtc) != 3)
                        {
                            showNotification = true;
                        }
                        else if (dutyGridController.History.StatusAt(dutyMoment.TimestampUtc.AddSeconds(-1)) != 3)
                        {
                            showNotification = true;
                        }
                    }
                }
                if (showNotification)
                {
                    RootWorkItem.Services.Get<NotificationService>().Add(new NotificationItem
                    {
                        Keyword = "unassigneddriving",
                        Priority = NotificationPriority.Normal,
                        Description = "Unassigned driving exists.",
                        Destination = "Timeline"
                    });
                }
            }
        }

        /// <summary>
        /// Notifies when the active driver's credential expires within three days from now,
        /// including when it has already expired.
        /// </summary>
        public void CheckForExpiringCredential()
        {
            var credential = LogbookDatabase.GetActiveDriver();
            if (credential.CredentialExpires <= CurrentTime.UtcNow.AddDays(3))
            {
                RootWorkItem.Services.Get<NotificationService>().Add(new NotificationItem()
                {
                    Keyword = "credential",
                    Priority = NotificationPriority.Normal,
                    Description = "Your credential expires soon.",
                    Destination = "SignIn"
                });
            }
        }

        /// <summary>
        /// Notifies when the active driver has no driver's license number stored.
        /// </summary>
        public void CheckForMissingDriversLicense()
        {
            var credential = LogbookDatabase.GetActiveDriver();
            if (String.IsNullOrEmpty(credential.DriversLicenseNumber))
            {
                RootWorkItem.Services.Get<NotificationService>().Add(new NotificationItem()
                {
                    Keyword = "license",
                    Priority = NotificationPriority.Normal,
                    Description = "Missing drivers license.",
                    Destination = "DriversLicense"
                });
            }
        }

        /// <summary>
        /// Enforcement mode is persisted under General/EnforcementMode and also pushed to the grid
        /// controller; IsEnforcementMode reads only the stored flag, which defaults to false.
        /// </summary>
        public void TurnOnEnforcementMode()
        {
            LogbookDatabase.Set("General", "EnforcementMode", true);
            RootWorkItem.Services.Get<DutyGridController>().EnforcementMode = true;
        }

        public void TurnOffEnforcementMode()
        {
            LogbookDatabase.Set("General", "EnforcementMode", false);
            RootWorkItem.Services.Get<DutyGridController>().EnforcementMode = false;
        }

        public bool IsEnforcementMode()
        {
            return LogbookDatabase.Get<bool>("General", "EnforcementMode", false);
        }

        /// <summary>
        /// -1 is the default returned when no ActiveDriver is stored, so any stored id, including
        /// 0, counts as a current driver.
        /// </summary>
        public bool HasCurrentDriver()
        {
            return LogbookDatabase.Get<int>("State", "ActiveDriver", -1) != -1;
        }

        /// <summary>
        /// Falls back to a "DriverGlobalId:" label with the numeric id when no credential is stored
        /// for that driver.
        /// </summary>
        public object GetDriverNameFromId(int globalDriverId)
        {
            var cred = LogbookDatabase.GetDriverCredentialFromGlobalDriverId(globalDriverId);
            if (cred == null)
            {
                return "DriverGlobalId:" + globalDriverId;
            }
            return cred.FullName;
        }

        /// <summary>
        /// The audit's log start time is the offset of the current driver's terminal timezone from
        /// UTC.
        /// </summary>
        public TimeSpan CalculateLogStartTime()
        {
            return CurrentTime.TimeOffsetFromUtc(Model.Driver.TerminalTimezone);
        }

        /// <summary>
        /// Sign-in is required when there is no active credential, when its signature fails
        /// validation, when it has expired, or when it carries its own RequireSignIn flag. The
        /// checks short-circuit in that order, so a null credential is not dereferenced.
        /// </summary>
        public bool RequireSignIn()
        {
            LogbookCredential cred = LogbookDatabase.GetActiveDriver();
            return (cred == null) || !cred.ValidateSignature() || (cred.CredentialExpires <= CurrentTime.UtcNow) || cred.RequireSignIn;
        }

        /// <summary>
        /// For each personal-use entry in the range, looks up the latest request on or before it,
        /// and a request within the five minutes up to the entry counts. An entry at 10:00 with a
        /// request at 09:57 returns true, while a request at 09:50 moves on to the next entry. An
        /// entry with no earlier request at all ends the scan with false.
        /// </summary>
        public bool TimespanHasPersonalUse(DateTime startUtc, DateTime finishUtc)
        {
            var entries = Model.PersonalUsesTimeline.TimestampRangeWithHardStartSpinup(startUtc, finishUtc);
            foreach (var entry in entries)
            {
                // If there are personal use, then we will also expect to find a visible Personal Use Request entry. 
                var age = Model.PersonalUseRequestsTimeline.FirstOnOrBefore(entry.TimestampUtc);
                if (age == null)
                {
                    return false;
                }
                if (age.TimestampUtc >= entry.TimestampUtc.AddMinutes(-5) && age.TimestampUtc <= entry.TimestampUtc)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A timespan has warnings when it contains matched personal use or any edited moments;
        /// personal use is checked first.
        /// </summary>
        public bool TimespanHasWarnings(DateTime dayStartUtc, DateTime dayFinishUtc)
        {
            if (TimespanHasPersonalUse(dayStartUtc, dayFinishUtc))
            {
                return true;
            }

            if (TimespanHasEdits(dayStartUtc, dayFinishUtc))
            {
                return true;
            }

            return false;
        }

        private bool TimespanHasEdits(DateTime startUtc, DateTime finishUtc)
        {
            return Model.EditedMomentsTimeline.HasSettingsInRange(startUtc, finishUtc);
        }

        public void PersonalUse(DateTime startUtc, DateTime finishUtc)
        {
        }

        /// <summary>
        /// Runs the server sync inside a promise. It checks reachability, submits pending flux,
        /// uploads supporting documents, sends any pending driver's license, completes a stored
        /// device activation and then advances the modem activation state. The signal is true on
        /// the modem branches that finish or wait for a serial number. It is false when the server
        /// is unreachable, when the activation device is not found, or when the modem step runs
        /// through to the end.
        /// </summary>
        public Promise<bool> TryHarmonizeWithServer(Action completedAction)
        {
            return new Promise<bool  >(signal =>
                {
                    // Checks that the sync server is reachable on port 80 with a 3000 ms timeout;
                    // if it is not, the whole body is skipped and the promise ends false.
                    if (Reachability.Instance.IsReachable("sync-server.example", 80, 3000, true))
                    {
                        // First Send our data
                        try
                        {
                            // Submits only when the repository has a non-empty packet waiting;
                            // errors are logged and reported but do not stop the rest of the sync.
                            if (!String.IsNullOrEmpty(FluxRepository.GetSubmitPacket()))
                            {
                                var sender = Eclipse.Mvc.MvcManager.Instance.GetController<SendServerFluxModel>() as SendServerFluxController;
                                sender.SubmitNewDataToServer((r, s) =>
                                {
                                    if (!String.IsNullOrEmpty(s))
                                    {
                                        AppHelperBase.Logger.Info("harmonize","Submitting to server (in harmonize): " + s);
                                    }
                                }).Execute();
                            }
                        }
                        catch (Exception e)
                        {
                            AppHelperBase.Logger.Error("harmonize","Error submitting to server (in harmonize): " + e.Message);
                            AppHelperBase.ErrorReporter.Send(e);
                        }

                        // Each pending document has its own try block, so one failed upload does
                        // not stop the others.
                        var submitDocumentsList = LogbookDatabase.GetSupportingDocumentsNeedingSubmitted();
                        foreach (var submitDocumentItem in submitDocumentsList)
                        {
                            try
                            {
                                // The remote path is the driver id, then the document date as
                                // yyyy-MM-dd, then the document id with a .jpg extension.
                                var remoteFilename = String.Format("{0}/{1}/{2}.jpg", submitDocumentItem.GlobalDriverId, submitDocumentItem.Date.ToString("yyyy-MM-dd"), submitDocumentItem.Id.ToString());
                                LogbookWebSession.UploadFile(remoteFilename, File.ReadAllBytes(submitDocumentItem.LocalImageFilename));
                                submitDocumentItem.RemoteImageFilename = remoteFilename;
                                var modelToSave = new SupportingDocumentModel()
                                {
                                    Id = submitDocumentItem.Id,
                                    DocumentType = submitDocumentItem.DocumentType,
                                    EmploymentId = submitDocumentItem.EmploymentId,
                                    TimestampLocal = submitDocumentItem.TimestampLocal,
                                    TimestampUtc = submitDocumentItem.TimestampUtc,
                                    Timezone = submitDocumentItem.Timezone,
                                    HasTime = submitDocumentItem.HasTime,
                                    PersonId = submitDocumentItem.GlobalDriverId,
                                    Location = submitDocumentItem.Location,
                                    SubmittedUtc = CurrentTime.UtcNow
                                };
                                // Send to server
                                LogbookWebSession.SupportingDocument().Save(modelToSave).Execute();

                                // The local record is marked submitted with the same time that was
                                // sent to the server and then stored; the purge below selects
                                // records by submission.
                                submitDocumentItem.SubmittedUtc = modelToSave.SubmittedUtc;
                                LogbookDatabase.SaveSupportingDocument(submitDocumentItem);
                                // After each successful document, submitted documents older than
                                // the start of the current log range are deleted from disk and
                                // from the database. That start is the range's first date,
                                // converted from the driver's terminal timezone to UTC.
                                var deleteDocumentsList = LogbookDatabase.GetSupportingDocumentsSubmittedOlderThan(Model.Driver.TerminalTimezone.LocalToUtc(currentLogRange.From.Date));
                                for (var c=0; c < deleteDocumentsList.Count; c++)
                                {
                                    if (File.Exists(deleteDocumentsList[c].LocalImageFilename))
                                    {
                                        File.Delete(deleteDocumentsList[c].LocalImageFilename);
                                    }
                                    LogbookDatabase.DeleteSupportingDocumentById(deleteDocumentsList[c].Id);
                                }
                            }
                            catch (Exception e)
                            {

                                AppHelperBase.Logger.Error("harmonize","Error submitting supporting documents to server (in harmonize): " + e.Message);
                                AppHelperBase.ErrorReporter.Send(e);
                            }
                        }

                        //Submit any requests in progress for Driver's License
                        var driversLicenceString = LogbookDatabase.Get<string>("ToSave",
                            "DriversLicenseNumber", "");
                        // A pending license number is sent only when a server person with the
                        // stored email is found; otherwise the ToSave values stay in place for the
                        // next sync.
                        if (!String.IsNullOrEmpty(driversLicenceString))
                        {
                            var driversLicenseState = LogbookDatabase.Get<string>("ToSave", "DriversLicenseState", "");
                            var email = LogbookDatabase.Get<string>("ToSave", "Email", "");
                            var person = LogbookWebSession.Get<PersonModel>().Where(each => each.Email == email).ToList().FirstOrDefault();
                            // Order matters here: the device login comes before the person save,
                            // DataStore.Save runs before logging back in as the user, and the
                            // credential is refreshed after that login.
                            if (person != null)
                            {
                                person.DriversLicenseNumber = driversLicenceString;
                                person.DriversLicenseState = driversLicenseState;

                                // Login as the device 
                                LogbookWebSession.LoginAsDeviceAsync().Execute();

                                // We are now authenticated on the server as the device. (Can only upload Driver's License as a device.)
                                LogbookWebSession.Persons().Save(person).Execute();
                                // Save anything that might have been in the pipe, BEFORE we login as a user.
                                DataStore.Save();

                                // Re-Login as the user.
                                LogbookWebSession.Login(LogbookDatabase.GetActiveDriver()).Execute();
                                // Takes the first credential the session returns after the user
                                // login, stores it and makes it the active driver.
                                var credential = LogbookWebSession.Credentials().ToList().FirstOrDefault();
                                if (credential != null)
                                {
                                    LogbookDatabase.UpsertDriverCredential(credential);
                                    LogbookDatabase.SetActiveDriver(credential);
                                }

                                // The ToSave keys are cleared only after the server calls above,
                                // so the request stays pending if any earlier step throws.
                                LogbookDatabase.Set("ToSave", "DriversLicenseNumber", "");
                                LogbookDatabase.Set("ToSave", "DriversLicenseState", "");
                                LogbookDatabase.Set("ToSave", "Email", "");
                            }
                        }

                        // Check to see if we need to persist an Activate operation
                        if (LogbookDatabase.Get<bool>("Activate", "Successful", false))
                        {
                            // The activation record is matched on the server by serial number and
                            // PIN. When no device matches, the sync ends with false and the modem
                            // steps below are skipped.
                            var serialNumber = LogbookDatabase.Get<string>("Activate", "SerialNumber", "");
                            var pinNumberString = LogbookDatabase.Get<string>("Activate", "Pin", "");
                            var firmwareVersion = LogbookDatabase.Get<string>("Activate", "FirmwareVersion", "");
                            var devices = LogbookWebSession.Devices().Where(each => each.SerialNumber == serialNumber && each.PIN == pinNumberString).ToList();
                            if (devices == null || devices.Count == 0)
                            {
                                signal.Set(false);
                                completedAction();
                                return;
                            }
                            DeviceModel currDevice = devices[0];
                            // The PIN is uppercased before saving, the pending firmware is cleared
                            // and the stored firmware version is recorded.
                            currDevice.PIN = pinNumberString.ToUpper();  // It's already validated.
                            currDevice.PendingFirmware = null;
                            currDevice.FirmwareVersion = firmwareVersion;
                            try
                            {
                                LogbookWebSession.Devices().Save(currDevice).Execute();
                            }
                            catch (Exception ex)
                            {
                                // A failed device save is recorded under Activate/Error instead of
                                // stopping the sync. Successful is cleared either way, so the
                                // activation is not attempted again.
                                LogbookDatabase.Set("Activate", "Error", ex.Message);
                            }
                            LogbookDatabase.Set("Activate", "Successful", false);
                        }

                        #region check/set modem state
                        // The modem steps need the device's own serial number; without one, the
                        // status says so and the sync ends true.
                        var mySerialNumber = LogbookDatabase.Get<string>("Current", "SerialNumber", "");
                        if (String.IsNullOrEmpty(mySerialNumber))
                        {
                            AppHelperBase.Logger.Info("harmonize","MODEM - Waiting for Serial Number");
                            LogbookDatabase.Set("ModemTodo", "Status", "Waiting for a Serial Number...");
                            signal.Set(true);
                            completedAction();
                            return;
                        }

                        // Check to see if we need to deal with the modem.
                        if (!LogbookDatabase.Get<bool>("ModemTodo", "ModemNeedsActivated", true))
                        {
                            // ModemNeedsActivated defaults to true, so when no value is stored the
                            // code goes on to the server lookup; only a stored false ends the sync
                            // here.
                            AppHelperBase.Logger.Info("harmonize","MODEM - ModemNeedsActivated = False. We are done here.");
                            signal.Set(true);
                            completedAction();
                            return;
                        }

                        // Check to see if we need to lookup anything on the server
                        AppHelperBase.Logger.Info("harmonize","MODEM - Looking up device on website by serialnumber [" + mySerialNumber + "].");
                        var queryableEndpoint = LogbookWebSession.Devices();
                        // Looks up the device by serial number; a missing device or a different
                        // serial ends the sync with a status message and true.
                        DeviceModel device = queryableEndpoint.Where(each => each.SerialNumber == mySerialNumber).FirstOrDefault();
                        if (device == null || device.SerialNumber != mySerialNumber)
                        {
                            AppHelperBase.Logger.Info("harmonize","MODEM - Unable to locate Serial Number [" + mySerialNumber + "] on server.");
                            LogbookDatabase.Set("ModemTodo", "Status", "Unable to locate Serial Number [" + mySerialNumber + "] on server.");
                            signal.Set(true);
                            completedAction();
                            return;
                        }

                        // The server already reports the modem as activated, so the local flags
                        // are marked done and the sync ends.
                        if (device.ModemActivated)
                        {
                            AppHelperBase.Logger.Info("harmonize","MODEM - Server says modem already activated. We are done.");
                            LogbookDatabase.Set("ModemTodo", "ModemActivated", true);
                            LogbookDatabase.Set("ModemTodo", "ModemNeedsActivated", false);
                            LogbookDatabase.Set("ModemTodo", "Status", "Activation Complete!");
                            signal.Set(true);
                            completedAction();
                            return;
                        }

                        // The local flag says the activation command succeeded but the server
                        // record does not show it yet. The server record is updated, the stored
                        // EIN, MIN and MDN are cleared, and the step is done.
                        if (LogbookDatabase.Get<bool>("ModemTodo", "ModemActivated", false))
                        {
                            AppHelperBase.Logger.Info("harmonize","MODEM - Keys command successfully ran, tell server that the modem is activated.. Mark as done.");
                            device.ModemActivated = true;
                            LogbookWebSession.Devices().Save(device).Execute();
                            LogbookDatabase.Set("ModemTodo", "ModemNeedsActivated", false);
                            LogbookDatabase.Set("ModemTodo", "ModemEIN", "");
                            LogbookDatabase.Set("ModemTodo", "ModemMIN", "");
                            LogbookDatabase.Set("ModemTodo", "ModemMDN", "");
                            LogbookDatabase.Set("ModemTodo", "Status", "Activation Complete!");
                            signal.Set(true);
                            completedAction();
                            return;
                        }

                        // When the server has both MIN and MDN, they are stored locally with the
                        // EIN and the modem stays flagged as needing activation; a missing MIN is
                        // reported before a missing MDN. These paths continue to the end of the
                        // body and finish with false.
                        if (!String.IsNullOrEmpty(device.ModemMIN) && !String.IsNullOrEmpty(device.ModemMDN) && !device.ModemActivated)
                        {
                            AppHelperBase.Logger.Info("harmonize","MODEM - Keys command needs to be run, save MIN and MDN.");

                            LogbookDatabase.Set("ModemTodo", "ModemEIN", device.ModemEIN);
                            LogbookDatabase.Set("ModemTodo", "ModemMIN", device.ModemMIN);
                            LogbookDatabase.Set("ModemTodo", "ModemMDN", device.ModemMDN);
                            LogbookDatabase.Set("ModemTodo", "ModemNeedsActivated", true);
                            LogbookDatabase.Set("ModemTodo", "Status", "Ready to activate during next synch...");
                        }
                        else if (String.IsNullOrEmpty(device.ModemMIN))
                        {
                            LogbookDatabase.Set("ModemTodo", "Status","Server is missing MIN.");
                        }
                        else if (String.IsNullOrEmpty(device.ModemMDN))
                        {
                            LogbookDatabase.Set("ModemTodo", "Status","Server is missing MDN.");
                        }
                        #endregion
                    }
                    // Reached when the server is unreachable, or when the modem step has stored
                    // new values or a missing-field status.
                    signal.Set(false);
                    completedAction();
                });
        }

        public void DeleteAllTruckSessions(string currentTruckNumber)
        {
            FluxRepository.DeleteTractorHistory(currentTruckNumber);
        }

        /// <summary>
        /// Moves the truck's last sync time back 17 days from DateTime.Today, then empties the
        /// model's flux and resets the grid. This uses DateTime.Today rather than
        /// CurrentTime.Today, which the rest of the class uses.
        /// </summary>
        public void ClearData()
        {
            LogbookDatabase.Set("LatestSynchTimeForTruck", CurrentTruckNumber, DateTime.Today.AddDays(-17));

            Model.Flux.Clear();
            dutyGridController.Reset();
        }

        /// <summary>
        /// Returns the position of the date in the current log range's date list, or 0 when it is
        /// not found, which cannot be told apart from the first position.
        /// </summary>
        public int DateToPos(DateTime date)
        {
            var dateList = ((DateRange)RootWorkItem.Items["CurrentLogRange"]).ToDateTimeList(false);
            for (int i = 0; i < dateList.Count; i++)
            {
                if (dateList[i].Equals(date))
                    return i;
            }
            return 0;
        }

        public DateTime PosToDate(int pos)
        {
            return DateTime.Today;
        }
    }
}
