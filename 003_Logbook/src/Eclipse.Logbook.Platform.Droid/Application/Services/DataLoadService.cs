/*
 * Loads a driver's logbook data and pushes it into the duty grid through a chain of steps: active
 * driver, driver history, truck history, an optional extra truck session, then wire-up. Each step
 * is a Promise over one shared DataLoadResults, and Load runs them one after another with Execute,
 * passing each step's result to the next. WireUpData appends the timelines stored in
 * LogbookDatabase to results.Flux and loads moments and plans into the DutyGridController. It then
 * derives automatic duty changes from GPS waypoints and merges them into the grid through
 * adjustPlans. A static lock serializes flux reads and wire-up across instances, and events report
 * progress and failure to listeners.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Async;
using System.Diagnostics;
using Eclipse.Logbook.Core;
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Types;
using Eclipse.Plugin.Logging;
using Eclipse.Plugin;
using Eclipse.Logbook.Application.Services.Domain;
using Eclipse.Logbook.Shared.Domain;
using Eclipse.Logbook.Shared.Flux;
using System.Globalization;
using Eclipse.Logbook.Shared.Validation.Types;

namespace Eclipse.Logbook.Application.Services
{
	/// <summary>
	/// Holds three working lists (AutoDutyChanges, UnaccountedDutyChanges,
	/// PersonalUseMovingSegments) that are cleared and refilled on every wire-up, so results from
	/// one load do not carry into the next.
	/// </summary>
	public class DataLoadService
	{
		/// <summary>
		/// Taken from ServiceLocator in the constructor and set to null by Dispose, so no load
		/// method may run after Dispose.
		/// </summary>
		private ILogger logger;
		private const string logTag = "logbook.dataload";

		/// <summary>
		/// Raised at the start of Load and LoadLatestScoutSession, before any data is read; every
		/// raise in this class passes 0 as the id.
		/// </summary>
		public event EventHandler<DataLoadEventArgs> DataLoadRequested;
		internal void OnDataLoadRequested(int uniqueId, DataLoadOptions options)
		{
			if (DataLoadRequested != null)
				DataLoadRequested(this, new DataLoadEventArgs(uniqueId, options));
		}
		/// <summary>
		/// Raised when Load finishes, both after a full wire-up and when it stops early because the
		/// truck history is corrupt. LoadLatestScoutSession raises it after its callback has run.
		/// </summary>
		public event EventHandler<DataLoadEventArgs> DataLoadCompleted;
		internal void OnDataLoadCompleted(int uniqueId, DataLoadOptions options, DataLoadResults results)
		{
			if (DataLoadCompleted != null)
				DataLoadCompleted(this, new DataLoadEventArgs(uniqueId, options, results));
		}
		/// <summary>
		/// Raised by Load when LogbookDatabase returns no active driver; in that case Load returns
		/// without loading history or touching the grid beyond its reset.
		/// </summary>
		public event EventHandler<DataLoadEventArgs> NoActiveDriverFound;
		internal void OnNoActiveDriverFound(int uniqueId, DataLoadOptions options, DataLoadResults results)
		{
			if (NoActiveDriverFound != null)
				NoActiveDriverFound(this, new DataLoadEventArgs(uniqueId, options, results));
		}

		/// <summary>
		/// Raised by LoadDriverData right after the truck lookup, whatever the lookup returned, so
		/// handlers should check results.ActiveTractor themselves.
		/// </summary>
		public event EventHandler<DataLoadEventArgs> ActiveTractorFound;
		internal void OnActiveTractorFound (int uniqueId, DataLoadOptions  options, DataLoadResults results)
		{
			if (ActiveTractorFound != null)
				ActiveTractorFound (this, new DataLoadEventArgs (uniqueId, options, results));
		}
		/// <summary>
		/// Raised by Load when the driver has no truck; the driver's own history is still wired up
		/// and the completion event follows.
		/// </summary>
		public event EventHandler<DataLoadEventArgs> NoActiveTractorFound;
		internal void OnNoActiveTractorFound (int uniqueId, DataLoadOptions  options, DataLoadResults results)
		{
			if (NoActiveTractorFound != null)
				NoActiveTractorFound (this, new DataLoadEventArgs (uniqueId, options, results));
		}
		public event EventHandler<DataLoadEventArgs> SyncWithScout;
		internal void OnSyncWithScout (int uniqueId, DataLoadOptions  options, DataLoadResults results)
		{
			if (SyncWithScout != null)
				SyncWithScout (this, new DataLoadEventArgs (uniqueId, options, results));
		}

		public event EventHandler<DataLoadEventArgs> Error;
		internal void OnError (int uniqueId, DataLoadOptions  options, Exception exception)
		{
			if (Error != null)
				Error (this, new DataLoadEventArgs (uniqueId, options, exception));
		}
		/// <summary>
		/// Raised by LoadTruckData when the repository throws CorruptFluxFileException;
		/// results.HasError is also set, which makes Load skip wire-up.
		/// </summary>
		public event EventHandler<DataLoadEventArgs> CorruptFluxFileError;
		internal void OnCorruptFluxFileError (int uniqueId, DataLoadOptions  options, Exception exception)
		{
			if (CorruptFluxFileError != null)
				CorruptFluxFileError (this, new DataLoadEventArgs (uniqueId, options, exception));
		}
					
		private DutyGridController _dutyGridController;
		/// <summary>
		/// Resolved from the OpenNETCF root work item on first access and then cached; Dispose
		/// drops the cache, so the next access resolves it again.
		/// </summary>
		public DutyGridController DutyGridController
		{
			get
			{
				if (_dutyGridController == null)
				{
					_dutyGridController = OpenNETCF.IoC.RootWorkItem.Instance.Services.Get<DutyGridController>();
				}
				return _dutyGridController;
			}
		}

		private DateRange _currentLogRange;
		/// <summary>
		/// Named item "CurrentLogRange" in the root work item. Its FromUtc and ToUtc bound the
		/// truck history and duty moments that get loaded, and this class writes its Timezone and
		/// IsLoading.
		/// </summary>
		public DateRange CurrentLogRange
		{
			get
			{
				if (_currentLogRange == null)
				{
					_currentLogRange = OpenNETCF.IoC.RootWorkItem.Instance.Items.Get<DateRange>("CurrentLogRange");					
				}
				return _currentLogRange;
			}
		}

		private EobrFluxRepository _fluxRepository;
		/// <summary>
		/// Repository that supplies driver and tractor flux history; resolved lazily and cached
		/// like the grid controller.
		/// </summary>
		public EobrFluxRepository FluxRepository
		{
			get
			{
				if (_fluxRepository == null)
				{
					_fluxRepository = OpenNETCF.IoC.RootWorkItem.Instance.Services.Get<EobrFluxRepository>();
				}
				return _fluxRepository;
			}
		}
		/// <summary>
		/// Driver's own automatic duty changes from calcAutoDutyChanges2; adjustPlans reads them
		/// after wire-up.
		/// </summary>
		private DutyMomentList AutoDutyChanges { get; set; }
		/// <summary>
		/// Automatic changes for movement with no assigned pilot (pilot id 0); used in place of
		/// plans when the unidentified driver profile is loaded.
		/// </summary>
		private DutyMomentList UnaccountedDutyChanges { get; set; }
		/// <summary>
		/// Moving segments recorded while approved personal use was active; passed to results after
		/// each calculation.
		/// </summary>
		private List<MovingSegment2> PersonalUseMovingSegments { get; set; }
		public DataLoadService()
		{
			logger = ServiceLocator.Get<ILogger>();
			AutoDutyChanges = new DutyMomentList();
			UnaccountedDutyChanges = new DutyMomentList();
			PersonalUseMovingSegments = new List<MovingSegment2>();
		}

		/// <summary>
		/// Empties the working lists and drops cached dependencies and the logger; any load method
		/// called afterwards would hit null references.
		/// </summary>
		public void Dispose()
		{
			if(AutoDutyChanges != null)
			{
				AutoDutyChanges.Clear();
				AutoDutyChanges = null;
			}
			if(UnaccountedDutyChanges != null)
			{
				UnaccountedDutyChanges.Clear();
				UnaccountedDutyChanges = null;
			}
			if(PersonalUseMovingSegments != null)
			{
				PersonalUseMovingSegments.Clear();
				PersonalUseMovingSegments = null;
			}
			
			_dutyGridController = null;
			_currentLogRange = null;
			_fluxRepository = null;
			logger = null;
		}


		/// <summary>
		/// Static, so every DataLoadService instance shares it: flux reads and grid wire-up never
		/// overlap, even across instances.
		/// </summary>
		private static object locker = new Object();

		/// <summary>
		/// Set to true only when a wire-up completes without throwing, and never set back to false
		/// here.
		/// </summary>
		public bool DataLoaded = false;

		/// <summary>
		/// Runs the whole pipeline synchronously inside one promise. Each step's Execute result
		/// replaces the local results. There are three early exits: no driver (no completion
		/// event), no truck (wire-up with driver data only) and a truck-history error (completion
		/// without wire-up).
		/// </summary>
		public Promise<DataLoadResults> Load(DataLoadOptions options, DataLoadResults results)
		{
			return new Promise<DataLoadResults>((result) =>
			{
				OnDataLoadRequested(0, options);

				// Clears the grid before anything loads, so on the no-driver and error exits the
				// grid stays empty rather than showing a previous driver's data.
				DutyGridController.Reset();

				if (results == null)
				{
					results = new DataLoadResults();
				}

				results.Options = options;

				// Must run first: it sets options.LoadDataForDriverGlobalId, which LoadDriverData
				// uses to pick the driver's history and truck.
				results = LoadActiveDriver(options, results).Execute();
				if (results.ActiveDriverCredential == null)
				{
					OnNoActiveDriverFound(0, results.Options, results);

					result.Set(results);
					return;
				}

				
				results = LoadDriverData(results.Options, results).Execute();

				if (string.IsNullOrEmpty(results.ActiveTractor))
				{
					OnNoActiveTractorFound(0, results.Options, results);
					results = WireUpData(results.Options, results).Execute();
					OnDataLoadCompleted(0, results.Options, results);

					result.Set(results);
					return;
				}

				// Loads history for the truck found by LoadDriverData; it may return with HasError
				// set instead of throwing.
				results = LoadTruckData(results.Options, results).Execute();

				if (results.HasError)
				{
					OnDataLoadCompleted(0, results.Options, results);
					result.Set(results);
					return;
				}

				//If we find a new scout session (or if in the future a new driver session comes down) we need look there for data
				if (results.Options != null && !string.IsNullOrEmpty(results.Options.LoadSessionId))
				{
					// Adds the session named by LoadSessionId on top of the regular truck history
					// before wire-up.
					results = LoadAdditionalTruckData(results.Options, results).Execute();
				}

				// The return value is not used here because WireUpData sets its promise to the
				// same results instance it was given.
				WireUpData(results.Options, results).Execute();

				OnDataLoadCompleted(0, results.Options, results);

				result.Set(results);
				return;
			});
		}

		/// <summary>
		/// Asynchronous path for a newly arrived session. It skips the driver and truck steps, so
		/// the driver, truck and flux must already be in results. The order is extra truck data,
		/// then wire-up, then the caller's callback, then the completion event.
		/// </summary>
		public void LoadLatestScoutSession(DataLoadOptions options, DataLoadResults results, Action afterWireUpData)
		{
			if (results == null)
			{
				results = new DataLoadResults();
			}
			results.Options = options;

			OnDataLoadRequested (0, options);
			LoadAdditionalTruckData(options, results).ExecuteAsync((resultsA) =>
            {
                // Passes the original results rather than resultsA; that works because
                // LoadAdditionalTruckData fills and returns that same instance.
                WireUpData(options, results).ExecuteAsync((resultsB) =>
                {
                    afterWireUpData();

                    OnDataLoadCompleted (0, options, resultsB);
                });
            });
		}

		/// <summary>
		/// Skips the database read when a credential is already cached and no reload is forced. On
		/// that early return LoadDataForDriverGlobalId is not written, so options must already
		/// carry the driver id.
		/// </summary>
		public Promise<DataLoadResults> LoadActiveDriver(DataLoadOptions options, DataLoadResults results)
		{
			return new Promise<DataLoadResults>((result) =>
			{
				if (results == null)
				{
					results = new DataLoadResults();
				}
				results.Options = options;

				if (!options.ShouldForceReload && results.ActiveDriverCredential != null)
				{
					result.Set(results);
					return;
				}

				SetIsLoading(results, true);

				logger.StartTask("GetActiveDriver");
				LogbookCredential activeDriverCredential = LogbookDatabase.GetActiveDriver();
				results.ActiveDriverCredential = activeDriverCredential;
				
				if (activeDriverCredential == null)
				{
					SetIsLoading(results, false);
					result.Set(results);
					return;
				}

				// Adopts the driver's terminal timezone for the log range, falling back to
				// "Central" when the credential has none.
				if (CurrentLogRange != null)
				{
					if (activeDriverCredential != null && !string.IsNullOrEmpty(activeDriverCredential.TerminalTimezone))
					{
						CurrentLogRange.Timezone = activeDriverCredential.TerminalTimezone;
					}
					else
					{
						CurrentLogRange.Timezone = "Central";
					}
				}

				logger.EndTask("GetActiveDriver");

				SetIsLoading(results, false);

				// Hands the driver id to the later steps through the shared options object.
				options.LoadDataForDriverGlobalId = activeDriverCredential.DriverGlobalId;

				result.Set(results);
			});
		}

		/// <summary>
		/// Skips the reload when the driver's personal history is already in results and no reload
		/// is forced; otherwise it reads the truck and history under the shared lock.
		/// </summary>
		public Promise<DataLoadResults> LoadDriverData(DataLoadOptions options, DataLoadResults results)
		{
			return new Promise<DataLoadResults>((result) =>
			{
				if (results == null)
				{
					results = new DataLoadResults();
				}
				results.Options = options;

				if (!options.ShouldForceReload && results.IsDriverPersonalHistoryLoaded(options.LoadDataForDriverGlobalId))
				{

					result.Set(results);
					return;
				}

				SetIsLoading(results, true);


				logger.StartTask("LoadDriverData");

				lock (locker)
				{
					logger.StartTask("LoadingLatestTruck");
					results.ActiveTractor = FluxRepository.GetActiveTruckForDriver(options.LoadDataForDriverGlobalId);
					// Stores the truck number under "Current"/"TruckNumber".
					// SaveLatestSynchTimeForCurrentTruck reads that key later, so this must happen
					// before any truck history is saved.
					LogbookDatabase.Set("Current", "TruckNumber", results.ActiveTractor);
					OnActiveTractorFound(0, options, results);
					logger.EndTask("LoadingLatestTruck");

					logger.StartTask("LoadingFlux");
					// The existing flux is passed in and the returned flux replaces it, so history
					// accumulates in whatever object the repository returns.
					results.Flux = FluxRepository.GetDriverHistory(options.LoadDataForDriverGlobalId, results.Flux);
					logger.EndTask("LoadingFlux");

					logger.StartTask("ChangePerspective");
					// Switches the flux to this driver's view before truck data is merged.
					results.Flux.ChangePerspective(options.LoadDataForDriverGlobalId);
					logger.EndTask("ChangePerspective");
				}

				
				logger.EndTask("LoadDriverData");

				SetIsLoading(results, false);

				result.Set(results);

			});
		}
		/// <summary>
		/// Skips when the flux already holds this tractor's data. Otherwise it purges old history
		/// and loads from the start of the log range with no upper bound. Only
		/// CorruptFluxFileException is caught; other exceptions propagate to the caller.
		/// </summary>
		public Promise<DataLoadResults> LoadTruckData(DataLoadOptions options, DataLoadResults results)
		{
			return new Promise<DataLoadResults>((result) =>
			{
				if (results == null)
				{
					results = new DataLoadResults();
				}
				results.Options = options;

				if (!options.ShouldForceReload && results.Flux.IsTractorDataLoaded(results.ActiveTractor))
				{

					result.Set(results);
					return;
				}

				SetIsLoading(results, true);

				logger.StartTask("LoadTruckData");

				
				

				try
				{
					// Cutoff is 17 days before now; at 12:00 on the 20th it removes history before
					// 12:00 on the 3rd. A failed purge is logged at debug level and loading
					// continues.
					FluxRepository.PurgeOldTractorHistory(results.ActiveTractor, CurrentTime.UtcNow.AddDays(-17));
				}
				catch(Exception ex)
				{
					logger.Debug (logTag, ex.Message);
				}

				try
				{
					// Reads from CurrentLogRange.FromUtc up to DateTime.MaxValue, then records the
					// latest sync time for the stored truck number.
					results.Flux = FluxRepository.GetTractorHistory(results.ActiveTractor, CurrentLogRange.FromUtc, DateTime.MaxValue, results.Flux);
					SaveLatestSynchTimeForCurrentTruck(results.Flux);
				}
				catch(CorruptFluxFileException ex)
				{
					OnCorruptFluxFileError (0, options, ex);
					results.ErrorMessage = "Corrupt truck history detected.";
					results.HasError = true;
				}
				


				logger.EndTask("LoadTruckData");

				SetIsLoading(results, false);

				result.Set(results);
			});
		}

		/// <summary>
		/// Rebuilds the grid from results.Flux under the shared lock. results must not be null,
		/// because this method never creates one. Any exception is logged and rethrown, which skips
		/// DataLoaded and the final SetIsLoading(false), so the loading flags stay true.
		/// </summary>
		public Promise<DataLoadResults> WireUpData(DataLoadOptions options, DataLoadResults results)
		{
			return new Promise<DataLoadResults>((result) =>
			{
				lock (locker)
				{
					try
					{
						DutyGridController.Reset();

						SetIsLoading(results, true);

						logger.StartTask("WireUpData");
						var driverId = results.DriverId;
						logger.StartTask("Change Perspective for driver: " + driverId.ToString(CultureInfo.InvariantCulture));

						// Driver-scoped timelines below are loaded by results.DriverId, so the
						// flux must view the same driver first.
						results.Flux.ChangePerspective(driverId);

						logger.StartTask("Load driver timelines from database (plans)");
						// AddRange appends to what the flux already holds; it does not replace it.
						results.Flux.Tractors.AddRange(LogbookDatabase.TimelineLoadAll<TimelineTractor>(driverId).ToList());

						results.Flux.Codrivers.AddRange(LogbookDatabase.TimelineLoadAll<TimelineCodriver>(driverId).ToList());

						results.Flux.PreTrips.AddRange(LogbookDatabase.TimelineLoadAll<TimelinePreTrip>(driverId).ToList());

						results.Flux.PostTrips.AddRange(LogbookDatabase.TimelineLoadAll<TimelinePostTrip>(driverId).ToList());

						results.Flux.Signatures.AddRange(LogbookDatabase.TimelineLoadAll<TimelineSignature>(driverId).ToList());

						results.Flux.PersonalUseRequests.AddRange(LogbookDatabase.TimelineLoadAll<TimelinePersonalUseRequest>(driverId).ToList());

						results.Flux.EditedMoments.AddRange(LogbookDatabase.TimelineLoadAll<TimelineEditedMoment>(driverId).ToList());

						results.Flux.Jurisdictions.AddRange(LogbookDatabase.TimelineLoadAll<TimelineJurisdiction>(driverId).ToList());

						results.Flux.Notations.AddRange(LogbookDatabase.TimelineLoadAll<TimelineNotation>(driverId).ToList());

						results.Flux.Locations.AddRange(LogbookDatabase.TimelineLoadAll<TimelineLocation>(driverId).ToList());

						results.Flux.EditAuthorizations.AddRange(LogbookDatabase.GetAllEditAuthorizationsForDriver(driverId));

						results.Flux.AutoDutyChangeMarkers.AddRange(LogbookDatabase.TimelineLoadAll<TimelineAutoDutyChangeMarker>(driverId).ToList());
						logger.EndTask("Load driver timelines from database (plans)");

						logger.StartTask("Load tractor timelines from database (plans)");
						// Tractor-scoped timelines are loaded without a driver id, so they hold
						// every stored entry.
						results.Flux.Trailers.AddRange(LogbookDatabase.TimelineLoadAll<TimelineTrailer>().ToList());

						results.Flux.Crews.AddRange(LogbookDatabase.TimelineLoadAll<TimelineCrew>().ToList());

						results.Flux.Pilots.AddRange(LogbookDatabase.TimelineLoadAll<TimelinePilot>().ToList());

						results.Flux.ShippingDocs.AddRange(LogbookDatabase.TimelineLoadAll<TimelineShippingDocument>().ToList());

						results.Flux.SensorFailures.AddRange(LogbookDatabase.TimelineLoadAll<TimelineSensorFailure>().ToList());

						results.Flux.PersonalUses.AddRange(LogbookDatabase.TimelineLoadAll<TimelinePersonalUse>().ToList());

						results.Flux.VehicleDefects.AddRange(LogbookDatabase.GetAllVehicleDefects());
						logger.EndTask("Load tractor timelines from database (plans)");

						// In the unidentified driver profile, recorded moments and plans are not
						// loaded; the grid gets only the unaccounted movement changes further
						// down.
						if (!options.LoadUnidentifiedDriverProfile)
						{
							//Load Moments
							logger.StartTask("Load moments to UI");
							results.Flux.DutyMoments.SortByReplayOrder();
							// Takes the driver's duty moments within the current log range, then
							// sorts them again so they reach the grid in replay order.
							var localDutyMomentRange = results.Flux.DutyMoments.RangeWithHardSpinUp(CurrentLogRange.FromUtc, CurrentLogRange.ToUtc);
							localDutyMomentRange.SortByReplayOrder();
							foreach (var moment in localDutyMomentRange)
							{
								DutyGridController.Set(moment);
							}

							logger.EndTask("Load moments to UI");
							logger.Debug(logTag, "DutyStatusPointList.Count: " + localDutyMomentRange.Count);

							//Load Plans as promises
							logger.StartTask("Load plans to UI");
							// Plans stored for this driver are applied in replay order; any plan
							// at or after the end of the log range is left out.
							var plans = LogbookDatabase.GetAllDutyMoments(results.DriverId);
							plans.SortByReplayOrder();
							foreach (var plan in plans)
							{
								if (plan.TimestampUtc < CurrentLogRange.ToUtc)
								{
									DutyGridController.Set(plan);
								}
							}

							logger.EndTask("Load plans to UI");
						}

						logger.StartTask("Calculate Auto Duty Changes");
						// Must run before adjustPlans and before the unaccounted loop below, since
						// both read the lists it fills.
						calcAutoDutyChanges2(results);
						results.AutoDutyChanges.Add(this.AutoDutyChanges);
						results.UnaccountedDutyChanges.Add(this.UnaccountedDutyChanges);
						results.PersonalUseMovingSegments = this.PersonalUseMovingSegments;
						logger.EndTask("Calculate Auto Duty Changes");

						if (!options.LoadUnidentifiedDriverProfile)
						{
							logger.StartTask("Adjust Plans");
							adjustPlans(results);
							logger.EndTask("Adjust Plans");
						}
						else
						{
							// No identified driver owns this movement, so driving segments are
							// shown as off duty; every other status is set unchanged.
							foreach (DutyMoment moment in UnaccountedDutyChanges)
							{
								if (moment.DutyStatus == (int)DutyStatuses.Driving)
								{
									moment.DutyStatus = (int)DutyStatuses.OffDuty;
								}
								DutyGridController.Set(moment);
							}
						}

                        DutyGridController.BackstopUndo();

						logger.StartTask("Load Waypoints to UI");
						foreach (Breadcrumb breadcrumb in results.Flux.Waypoints)
						{
							DutyGridController.AddWaypoint(breadcrumb);
						}
						logger.EndTask("Load Waypoints to UI");

						logger.StartTask("Clear Duty Change Notifications");

						// Settings the grid reports as new are marked PersistedButNotCommited and
						// processed, which clears duty change notifications for changes made
						// during loading. This repeats the pass at the end of adjustPlans and also
						// covers the unidentified profile path, which skips adjustPlans.
						var settingsToWantNotificationRemoved = DutyGridController.NewDutySettings(false);
						foreach (var dutyMoment in settingsToWantNotificationRemoved)
						{
							dutyMoment.CommittedUtc = DutyMomentList.PersistedButNotCommited;
						}
						DutyGridController.ProcessNewlyCommittedDutySettings(settingsToWantNotificationRemoved);
						logger.EndTask("Clear Duty Change Notifications");

					}
					catch (Exception e)
					{
						logger.Error(logTag, "Error in WIreUp: " + e.Message);
						throw e;
					}

					DataLoaded = true;
				}

				// Stamped outside the lock, after wire-up has succeeded.
				results.Today = CurrentTime.Today;

				SetIsLoading(results, false);
				
				logger.EndTask("WireUpData");

				result.Set(results);
			});
		}

		/// <summary>
		/// Reads the tractor history of one session (options.LoadSessionId for
		/// options.ActiveTractor) into the flux under the shared lock. It then stores the device
		/// serial number and the truck's latest sync time.
		/// </summary>
		private Promise<DataLoadResults> LoadAdditionalTruckData(DataLoadOptions options, DataLoadResults results)
		{
			return new Promise<DataLoadResults>((result) =>
			{
				if (results == null)
				{
					results = new DataLoadResults();
				}
				results.Options = options;

				SetIsLoading(results, true);

				logger.StartTask("LoadAdditionalTruckData");

				lock (locker)
				{
					results.Flux = FluxRepository.GetTractorHistory(options.ActiveTractor, options.LoadSessionId, results.Flux);

					LogbookDatabase.Set("Current", "SerialNumber", results.Flux.DeviceSerialNumber);
					SaveLatestSynchTimeForCurrentTruck(results.Flux);

				}

				logger.EndTask("LoadAdditionalTruckData");

				SetIsLoading(results, false);

				result.Set(results);
			});
		}

		/// <summary>
		/// Saves nothing when no truck number is stored. Otherwise the flux's latest sync for the
		/// current driver and that truck is saved under a key named after the truck.
		/// </summary>
		private void SaveLatestSynchTimeForCurrentTruck(EobrFlux flux)
		{
			var activeTruck = LogbookDatabase.Get<string>("Current", "TruckNumber", "");
			if (!string.IsNullOrEmpty (activeTruck)) {
				LogbookDatabase.Set ("LatestSynchTimeForTruck", activeTruck, flux.GetLatestSynch (flux.CurrentDriverId, activeTruck));
			}
		}

		/// <summary>
		/// Sets the loading flag on the listed flux timelines, the grid and the log range. A null
		/// results skips only the timelines.
		/// </summary>
		private void SetIsLoading(DataLoadResults results, bool isLoading)
		{
			if (results != null)
			{
				results.Flux.Trailers.IsLoading = isLoading;
				results.Flux.ShippingDocs.IsLoading = isLoading;
				results.Flux.SensorFailures.IsLoading = isLoading;
				results.Flux.Crews.IsLoading = isLoading;
				results.Flux.Tractors.IsLoading = isLoading;
				results.Flux.Codrivers.IsLoading = isLoading;
				results.Flux.Signatures.IsLoading = isLoading;
				results.Flux.PreTrips.IsLoading = isLoading;
				results.Flux.PostTrips.IsLoading = isLoading;
				results.Flux.Pilots.IsLoading = isLoading;
				results.Flux.PersonalUses.IsLoading = isLoading;
				results.Flux.EditedMoments.IsLoading = isLoading;
				results.Flux.EditAuthorizations.IsLoading = isLoading;
				results.Flux.VehicleDefects.IsLoading = isLoading;
				results.Flux.Notations.IsLoading = isLoading;
				results.Flux.Locations.IsLoading = isLoading;
				results.Flux.Jurisdictions.IsLoading = isLoading;
				results.Flux.PersonalUseRequests.IsLoading = isLoading;
			}

			if (DutyGridController != null)
			{
				DutyGridController.IsLoading = isLoading;
			}

			if (CurrentLogRange != null)
			{
				CurrentLogRange.IsLoading = isLoading;
			}
		}

		/// <summary>
		/// Merges automatic duty changes into the grid. First it replaces natural moments inside a
		/// piloting window, then it inserts the pending auto changes and clears notifications.
		/// </summary>
		private void adjustPlans(DataLoadResults results)
		{
			SetIsLoading(results, false);

			logger.StartTask("Adjusting plans");

			// The window ends at the current minute when there are no auto changes; otherwise it
			// ends at the start of the minute after the last one.
			DateTime monitoringEndsAtUtc = AutoDutyChanges.Count == 0 ? CurrentTime.UtcNow.WithoutSeconds() : AutoDutyChanges[AutoDutyChanges.Count - 1].TimestampUtc.StartOfNextMinute();

			Timeline<TimelinePilot> pilots = results.Flux.Pilots;
			// When piloting is found between the latest committed grid time and that end,
			// PilotingFinder.Starts and Finishes bound the window.
			if (PilotingFinder.HasPiloting(pilots, results.DriverId.ToString(), results.Flux.DutyMoments.LatestGridTimeThatsCommitted, monitoringEndsAtUtc))
			{
				DateTime till = PilotingFinder.Finishes;

				List<DutyMoment> naturalMoments = DutyGridController.History.ItemsInRange(PilotingFinder.Starts, till);

				TimeSpan timeUntilEndOfDutyForEffectedForm = new TimeSpan(-1);

				DutyGridController.GroupStart();

				for (int i = 0; i < naturalMoments.Count; i++)
				{
					DutyMoment moment = naturalMoments[i];

					if (timeUntilEndOfDutyForEffectedForm.Ticks < 0 && moment.DutyStatus != (int)DutyStatuses.OnDuty && moment.DutyStatus != (int)DutyStatuses.Driving)
					{
						timeUntilEndOfDutyForEffectedForm = till.Subtract(moment.TimestampUtc);
					}

					// Each grid moment in the window that was not added live gets a status -1
					// moment at its own timestamp; the Sets are grouped between GroupStart and
					// GroupFinish.
					if (moment.TimestampUtc < till && moment.WasAddedLive == false)
					{
						DutyGridController.Set(new DutyMoment() { DriverId = moment.DriverId, DutyStatus = -1, TimestampUtc = (moment.TimestampUtc) });
					}
				}

				DutyGridController.GroupFinish();
			}
			logger.EndTask("Adjusting plans");


			logger.StartTask("Inserting automatic drive/onduty points");

			DateTime latestDate = results.Flux.DutyMoments.LatestGridTimeThatsCommitted;
			// Only auto changes after the latest committed grid time are applied, while the grid
			// is given the full list.
			var automatedChangesToApply = AutoDutyChanges.After(latestDate);

			DutyGridController.AutoDutyMoments = AutoDutyChanges;

			//if last auto segment is on-duty then they are still moving and that should be trump to the latest off-duty user/miracle change
			DutyMoment test = automatedChangesToApply.Count > 0 ? automatedChangesToApply[automatedChangesToApply.Count - 1] :null;
			// PilotingFinder.Finishes here is whatever the HasPiloting call above left in it.
			if(test != null && test.DutyStatus == (int)DutyStatuses.OnDuty)
			{
				automatedChangesToApply.Add(new DutyMoment() { DriverId = results.DriverId, TimestampUtc = PilotingFinder.Finishes.StartOfNextMinute(), DutyStatus = (int)DutyStatuses.Driving });
			}

			foreach (DutyMoment autoChange in automatedChangesToApply)
			{
				// With no grid moment at that time, the change is set. Over an existing moment
				// only OnDuty is set, so an auto Driving change at 10:00 over a driver-entered
				// moment is dropped.
				DutyMoment automaticMatchingIOD = DutyGridController.History.CurrentDutyMomentFor(autoChange.TimestampUtc);
				
				if (automaticMatchingIOD == null)
				{
					DutyGridController.Set(autoChange);
				}
				else if(automaticMatchingIOD != null && autoChange.DutyStatus == (int)DutyStatuses.OnDuty)
				{
					// The highest priority state is onduty. So even if it is a driver duty status, we
					// overwrite it with the auto change.
					DutyGridController.Set(autoChange);
				}
			}
			logger.EndTask("Inserting automatic drive/onduty points");

			logger.StartTask("Clear Duty Change Notifications");

			var settingsToWantNotificationRemoved = DutyGridController.NewDutySettings(false);
			foreach (var dutyMoment in settingsToWantNotificationRemoved)
			{
				dutyMoment.CommittedUtc = DutyMomentList.PersistedButNotCommited;
			}
			DutyGridController.ProcessNewlyCommittedDutySettings(settingsToWantNotificationRemoved);
			logger.EndTask("Clear Duty Change Notifications");
		}

		private void AddAutoDutyChange(int driverId, DateTime timestamp, int dutyStatus)
		{
			AutoDutyChanges.Add(new DutyMoment { TimestampUtc = timestamp, CommittedUtc = DateTime.MinValue, DutyStatus = dutyStatus, IsAutoGenerated = true, DriverId = driverId });
		}
		private void DeleteAutoDutyChange(DateTime timestamp)
		{
			DeleteDutyChange(AutoDutyChanges, timestamp);
		}
		private void AddUnaccountedDutyChange(int driverId, DateTime timestamp, int dutyStatus)
		{
			UnaccountedDutyChanges.Add(new DutyMoment { TimestampUtc = timestamp, CommittedUtc = DateTime.MinValue, DutyStatus = dutyStatus, IsAutoGenerated = true, DriverId = driverId });
		}
		private void DeleteUnaccountedDutyChange(DateTime timestamp)
		{
			DeleteDutyChange(UnaccountedDutyChanges, timestamp);
		}
		/// <summary>
		/// Searches from the end and stops at the first exact timestamp match, so with duplicates
		/// the latest entry is the one passed to Remove. It throws if no entry matches.
		/// </summary>
		private void DeleteDutyChange(DutyMomentList list, DateTime timestamp)
		{
			DutyMoment moment = null;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (list[i].TimestampUtc == timestamp)
				{
					moment = list[i];
					i = -1;
				}
			}
			if (moment != null)
			{
				list.Remove(moment);
			}
			else
			{
				throw new Exception("timestamp not found:" + timestamp.ToString());
			}
		}

		/// <summary>
		/// Rebuilds the three working lists from the flux waypoints; with no waypoints they stay
		/// empty. Stationary waypoints go to all three segmentors. Moving ones go to at most one
		/// segmentor, chosen by personal use state and pilot.
		/// </summary>
		private void calcAutoDutyChanges2(DataLoadResults results)
		{
			logger.StartTask("Calculate Auto OnDuty/Driving Segments");

			AutoDutyChanges.Clear();
			UnaccountedDutyChanges.Clear();
			PersonalUseMovingSegments.Clear();
		

			if (results.Flux.Waypoints.Count == 0)
			{
				return;
			}

			// Driver and unaccounted segments merge across gaps of up to one minute; personal use
			// segments merge across gaps of up to five minutes.
			MovingSegmentor2 personalMoving = new MovingSegmentor2
            {
                MergeThreshold = new TimeSpan(0, 1, 0)
            };
			MovingSegmentor2 unaccountedMoving = new MovingSegmentor2
            {
                MergeThreshold = new TimeSpan(0, 1, 0)
            };
			MovingSegmentor2 personalUseMOving = new MovingSegmentor2
            {
                MergeThreshold = new TimeSpan(0, 5, 0)
            };

			Timeline<TimelinePersonalUse> personalUses = results.Flux.PersonalUses;

			// SettingAt positions the personal-use timeline at the first waypoint, and each
			// NextSetting call advances it. The loop below steps to the next setting once a
			// waypoint reaches its timestamp.
			var personalUse = personalUses.SettingAt(results.Flux.Waypoints[0].TimestampUtc.Value);
			var nextPersonalUse = results.Flux.PersonalUses.NextSetting();

			var personalUseRequested = personalUse != null && personalUse.Value == "1";
			var personalUseApproved = false;
			if (personalUseRequested)
			{
				var personalUseRequestedDetailsTimestamp = results.Flux.PersonalUseRequests.FirstOnOrBefore(results.Flux.Waypoints[0].TimestampUtc.Value).TimestampUtc;
				// Approved when the request is at most five minutes before the setting: a setting
				// at 10:00 with a request at 9:57 gives 10:02 ≥ 10:00, approved; a request at 9:50
				// gives 9:55, not approved.
				personalUseApproved = personalUseRequestedDetailsTimestamp.AddMinutes(5) >= personalUse.TimestampUtc;
			}

			DateTime personalUseTransitionsAt = nextPersonalUse == null ? DateTime.MaxValue : nextPersonalUse.TimestampUtc;

			foreach (Breadcrumb breadcrumb in results.Flux.Waypoints)
			{
				if (breadcrumb.TimestampUtc >= personalUseTransitionsAt)
				{
					personalUse = nextPersonalUse;
					nextPersonalUse = results.Flux.PersonalUses.NextSetting();

					personalUseRequested = personalUse != null && personalUse.Value == "1";
					personalUseApproved = false;
					if (personalUseRequested)
					{
						var personalUseRequestedDetailsTimestamp = results.Flux.PersonalUseRequests.FirstOnOrBefore(breadcrumb.TimestampUtc.Value).TimestampUtc;
						personalUseApproved = personalUseRequestedDetailsTimestamp.AddMinutes(5) >= personalUse.TimestampUtc;
					}

					personalUseTransitionsAt = nextPersonalUse == null ? DateTime.MaxValue : nextPersonalUse.TimestampUtc;				
				}

				if (!breadcrumb.IsMoving)
				{
					personalMoving.AdjustMovingSegments(breadcrumb.TimestampUtc.Value, breadcrumb.IsMoving, breadcrumb.Latitude, breadcrumb.Longitude);
					unaccountedMoving.AdjustMovingSegments(breadcrumb.TimestampUtc.Value, breadcrumb.IsMoving, breadcrumb.Latitude, breadcrumb.Longitude);
					personalUseMOving.AdjustMovingSegments(breadcrumb.TimestampUtc.Value, breadcrumb.IsMoving, breadcrumb.Latitude, breadcrumb.Longitude);					
				}
				else if(personalUseRequested)
				{
					if (personalUseApproved)
					{
						personalUseMOving.AdjustMovingSegments(breadcrumb.TimestampUtc.Value, breadcrumb.IsMoving, breadcrumb.Latitude, breadcrumb.Longitude);
					}
					continue;
				}
				else
				{
					// Movement counts for this driver only when the driver is the pilot, and as
					// unaccounted only when the pilot id is 0. Movement by another driver feeds
					// neither.
					int pilot = results.Flux.LookupPilot(breadcrumb.TimestampUtc.Value);
					if (pilot == results.DriverId)
					{
						personalMoving.AdjustMovingSegments(breadcrumb.TimestampUtc.Value, breadcrumb.IsMoving, breadcrumb.Latitude, breadcrumb.Longitude);
					}
					if (pilot == 0)
					{
						unaccountedMoving.AdjustMovingSegments(breadcrumb.TimestampUtc.Value, breadcrumb.IsMoving, breadcrumb.Latitude, breadcrumb.Longitude);
					}
				}
			}


			// The driver's segments become duty changes with a 0.25 micro-driving radius and five
			// minutes of non-movement before a new driving segment starts. The unaccounted manager
			// below uses one minute.
			DutyManager2 personalManager = new DutyManager2
            {
                MicroDrivingRadius = 0.25,
                NonMovingTimeForNewDrivingSegment = new TimeSpan(0, 5, 0)
            };
			personalManager.ConvertMovingSegmentsToDutyChanges(personalMoving.Segments);
			AutoDutyChanges.AddRange(personalManager.DutyMoments);

			foreach(DutyMoment moment in personalManager.DutyMoments)
			{
				Console.WriteLine("Normal {0:yyyyMMddHHmmss}:{1}", moment.TimestampUtc, moment.DutyStatus);
			}

			DutyManager2 unaccountedManager = new DutyManager2
            {
                MicroDrivingRadius = 0.25,
                NonMovingTimeForNewDrivingSegment = new TimeSpan(0, 1, 0)
            };
			unaccountedManager.ConvertMovingSegmentsToDutyChanges(unaccountedMoving.Segments);
			UnaccountedDutyChanges.AddRange(unaccountedManager.DutyMoments);

			PersonalUseMovingSegments.AddRange(personalUseMOving.Segments);

			logger.EndTask("Calculate Auto OnDuty/Driving Segments");

			logger.Debug(logTag, "AutoDutyChange Count: " + AutoDutyChanges.Count);
		}


		#region Legacy
		/// <summary>
		/// Older event-driven calculation. DutyManager pushes additions and deletions through the
		/// callbacks above, keyed by the pilot setting at each waypoint. It clears only
		/// AutoDutyChanges before running.
		/// </summary>
		private void calcAutoDutyChanges(DataLoadResults results)
		{
			logger.StartTask("Calculate Auto OnDuty/Driving Segments");

            DutyManager dutyManager = new DutyManager
            {
                MilesToTriggerDriving = 0.25,
                StopTimeForSeperateDrivingSegments = new TimeSpan(0, 5, 0)
            };
			dutyManager.AddDutyChange += AddAutoDutyChange;
			dutyManager.DeleteDutyChange += DeleteAutoDutyChange;
			dutyManager.CurrentDriverId = results.DriverId;

            DutyManager unaccountedDutyManager = new DutyManager
            {
                MilesToTriggerDriving = 0.25,
                StopTimeForSeperateDrivingSegments = new TimeSpan(0, 5, 0)
            };
			unaccountedDutyManager.AddDutyChange += AddUnaccountedDutyChange;
			unaccountedDutyManager.DeleteDutyChange += DeleteUnaccountedDutyChange;
			unaccountedDutyManager.CurrentDriverId = 0;

			AutoDutyChanges.Clear();
			foreach (Breadcrumb breadcrumb in results.Flux.Waypoints)
			{
				var settingAtWaypoint = PilotingFinder.SettingAt(results.Flux.Pilots, breadcrumb.TimestampUtc.Value, 0);
				if (breadcrumb.TimestampUtc.HasValue && settingAtWaypoint == results.DriverId)
				{
					dutyManager.Update(breadcrumb.TimestampUtc.Value, breadcrumb.IsMoving, breadcrumb.Latitude, breadcrumb.Longitude, breadcrumb.Odometer);
				}

				if (breadcrumb.TimestampUtc.HasValue && settingAtWaypoint == 0)
				{
					unaccountedDutyManager.Update(breadcrumb.TimestampUtc.Value, breadcrumb.IsMoving, breadcrumb.Latitude, breadcrumb.Longitude, breadcrumb.Odometer);
				}
			}

			logger.EndTask("Calculate Auto OnDuty/Driving Segments");

			logger.Debug(logTag, "AutoDutyChange Count: " + AutoDutyChanges.Count);
		}
		#endregion

	}
}
