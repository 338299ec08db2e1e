/*
 * Runs a rules engine (Auditor) over a driver's duty-status changes and jurisdiction changes, and
 * reports limits, rest forecasts and violations through events. Audit starts a run and raises
 * AuditRequested. DoAudit loads the options into the single shared Auditor inside a Promise.
 * AuditComplete then raises AuditCompleted and clears the static run state. Static fields let only
 * one run be active at a time across all instances, and requests made meanwhile collapse into one
 * follow-up run. Recap callbacks from the Auditor are stored in Recaps by driver and day, then by
 * jurisdiction.
 */
using System;
using System.Collections.Generic;
using PrireTo.Audit;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Async;
using Eclipse.Logbook.Types;
using Eclipse.Plugin;
using Eclipse.Plugin.Logging;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using OpenNETCF.IoC;
using Eclipse.Logbook.Application.Services.Domain;
using System.Linq;
using RestForcast = Eclipse.Logbook.Types.RestForcast;

namespace Eclipse.Logbook.Application.Services
{
	/// <summary>
	/// Dictionary key pairing a driver code with a day; the recap handler always stores only the
	/// date part in Day.
	/// </summary>
	public class DriverAndDay
	{
		#region Properties

		public string Driver { get; set; }

		public DateTime Day { get; set; }

		#endregion

		#region Constructor

		public DriverAndDay (string driver, DateTime day)
		{
			this.Driver = driver;
			this.Day = day; 
		}

		#endregion

		#region Public Methods

		public override int GetHashCode ()
		{
			var dayHash = this.Day.GetHashCode ();
			var driverHash = this.Driver == null ? 0 : this.Driver.GetHashCode ();

			// Because + binds tighter than ^, this computes (dayHash + 37) ^ (driverHash + 17).
			// Keys that are equal by Equals have the same Day and Driver, so they always hash
			// alike.
			return dayHash + 37 ^ driverHash + 17;	   
		}

		public override bool Equals (object obj)
		{
			if ((obj == null) || !(obj is DriverAndDay))
				return false;

			var other = (DriverAndDay)obj;

			// Day must match to the tick, and Driver uses string equality, so two null drivers
			// count as equal.
			return (other.Day == this.Day && other.Driver == this.Driver);
		}

		public override string ToString ()
		{
			return "Driver: " + this.Driver + " Day: " + this.Day.ToShortDateString ();
		}

		#endregion
	}

	/// <summary>
	/// One recap row for a driver, day and jurisdiction, filled from the Auditor's OnRecap
	/// callback; the long amounts are seconds.
	/// </summary>
	public class RecapDay
	{
		public string DriverId { get; set; }

		public DateTime Day { get; set; }

		public string JurisCode { get; set; }

		public long Available { get; set; }

		public long Used { get; set; }

		public long UsedOnDay { get; set; }

		public long Forecast { get; set; }

		public long MultidayLimit { get; set; }

		public int MultidayNumDays { get; set; }

		public DateTime EndOfLastReset { get; set; }

		public DateTime EndOfLastMidRest { get; set; }

		public TDayRecord[] DayRecords { get; set; }

		/// <summary>
		/// Converts seconds to a TimeSpan, for example Available = 39600 gives 11:00:00; the other
		/// TimeSpan properties below work the same way.
		/// </summary>
		public TimeSpan AvailableTime {
			get {
				return TimeSpan.FromSeconds (this.Available);
			}
		}

		public TimeSpan UsedTime {
			get {
				return TimeSpan.FromSeconds (this.Used);
			}
		}

		public TimeSpan UsedOnDayTime {
			get {
				return TimeSpan.FromSeconds (this.UsedOnDay);
			}
		}

		public TimeSpan ForecastTime {
			get {
				return TimeSpan.FromSeconds (this.Forecast);
			}
		}

		public TimeSpan MultidayTimeLimit {
			get {
				return TimeSpan.FromSeconds (this.MultidayLimit);
			}
		}
	}

	/// <summary>
	/// Payload for the AuditService events; the shorter constructors leave AuditResults or
	/// Exception null.
	/// </summary>
	public class AuditEventArgs : EventArgs
	{
		public AuditEventArgs (int uniqueId, AuditOptions options, AuditResults results, Exception exception)
		{
			this.AuditUniqueId = uniqueId;
			this.AuditOptions = options;
			this.AuditResults = results;
			this.Exception = exception;
		} 

		public AuditEventArgs (int uniqueId, AuditOptions options)
			: this(uniqueId, options, null, null)
		{
		} 

		public AuditEventArgs (int uniqueId, AuditOptions options, AuditResults results)
			: this(uniqueId, options, results, null)
		{
		}

		public AuditEventArgs (int uniqueId, AuditOptions options, Exception exception)
			: this(uniqueId, options, null, exception)
		{
		}

		public AuditOptions AuditOptions { get; private set; }

		public AuditResults AuditResults { get; private set; }

		public int AuditUniqueId{ get; private set; }

		public Exception Exception { get; private set; }
	}

	public class AuditService : IDisposable
	{
		/// <summary>
		/// Static, like currentAuditId and triggerAnotherAuditWhenComplete, so this run state is
		/// shared by every AuditService instance; MinValue means no run is being timed.
		/// </summary>
		private static DateTime currentAuditStartedAt = DateTime.MinValue;
		private ILogger logger = ServiceLocator.Logger;
		private static object locker = new object ();
		private const string logTag = "logbook.audit";
		private Auditor auditor;
		/// <summary>
		/// Zero means no audit is in progress; any other value identifies the running audit.
		/// </summary>
		private static int currentAuditId = 0;
		/// <summary>
		/// Set when a request arrives during a run, so AuditComplete starts one more run; many such
		/// requests still give only one follow-up.
		/// </summary>
		private static Boolean triggerAnotherAuditWhenComplete = false;

		public TimeSpan LogStartTime { get; set; }

		private Dictionary<DriverAndDay,Dictionary<string, RecapDay>> _recaps;

		/// <summary>
		/// Created on first read; filled only by the OnRecap handler registered in the constructor.
		/// </summary>
		public Dictionary<DriverAndDay,Dictionary<string, RecapDay>> Recaps {
			get {
				if (_recaps == null) {
					_recaps = new Dictionary<DriverAndDay,Dictionary<string, RecapDay>> ();		
				}
				return _recaps;
			}
		}

		public event EventHandler<AuditEventArgs> AuditRequested;

		internal void OnAuditRequested (int uniqueId, AuditOptions options)
		{
			if (this.AuditRequested != null) {
				AuditRequested (this, new AuditEventArgs (uniqueId, options));
			}
		}

		public event EventHandler<AuditEventArgs> AuditCompleted;

		internal void OnAuditCompleted (int uniqueId, AuditOptions options, AuditResults results)
		{
			if (this.AuditCompleted != null) {
				AuditCompleted (this, new AuditEventArgs (uniqueId, options, results));
			}
		}

		public event EventHandler<AuditEventArgs> AuditError;

		internal void OnAuditError (int uniqueId, AuditOptions options, Exception exception)
		{
			if (this.AuditError != null) {
				AuditError (this, new AuditEventArgs (uniqueId, options, exception));
			}
		}

		public AuditService ()
		{
			this.auditor = new Auditor ();
			// Each recap creates or replaces the entry for (driver, date of day, jurisdiction).
			// For example, two callbacks for the same driver and day with different jurisdiction
			// codes give one outer key holding two inner entries. A repeat of the same
			// jurisdiction overwrites the earlier recap.
			this.auditor.OnRecap += delegate(string driverId, DateTime day, string juris, int available, int used, int usedOnDay, int forcast, int multidayHourslimit, int multidayNumDays, DateTime reset, DateTime midRest, TDayRecord[] dayArray) {
				var key = new DriverAndDay (driverId, day.Date);
				var recap = new RecapDay ();
				recap.DriverId = driverId;
				recap.Day = day.Date;
				recap.JurisCode = juris;
				recap.Available = available;
				recap.Used = used;
				recap.UsedOnDay = usedOnDay;
				recap.Forecast = forcast;
				recap.MultidayLimit = multidayHourslimit;
				recap.MultidayNumDays = multidayNumDays;
				recap.EndOfLastReset = reset;
				recap.EndOfLastMidRest = midRest;
				recap.DayRecords = dayArray;

				if (!Recaps.ContainsKey (key)) {
					Recaps.Add (key, new Dictionary<string, RecapDay> ());
					Recaps [key].Add (juris, recap);
					return;
				}

				if (!Recaps [key].ContainsKey (juris)) {
					Recaps [key].Add (juris, recap);
					return;
				}

				Recaps [key] [juris] = recap;
			};
		}

		public void Dispose ()
		{
			if (this.auditor != null) {
				this.auditor.Dispose ();
				this.auditor = null;
			}
			this.logger = null;
		}

		/// <summary>
		/// Allows a request made during a run to queue one follow-up audit.
		/// </summary>
		public void Audit (AuditOptions options, string requestFrom)
		{
			Audit (options, requestFrom, true);
		}

		/// <summary>
		/// Starts an audit when none is active; otherwise it only records that another is wanted,
		/// if canQueueAnotherAudit is true.
		/// </summary>
		public void Audit (AuditOptions options, string requestFrom, bool canQueueAnotherAudit)
		{
			logger.Debug (logTag, "Audit() Started. From: " + requestFrom + " Id: " + currentAuditId + " triggerAnother: " + triggerAnotherAuditWhenComplete.ToString ());
			try {
				// If the current audit started more than 5 seconds ago then we need to throw it out.
				if (currentAuditStartedAt != DateTime.MinValue && CurrentTime.UtcNow > currentAuditStartedAt.AddSeconds (5.0)) {
					currentAuditId = 0;
					currentAuditStartedAt = DateTime.MinValue;
				}

				if (currentAuditId == 0) {
					lock (locker) {
						triggerAnotherAuditWhenComplete = false;
						// The lock covers only these assignments; the stale check above and the id
						// check read the fields outside it.
						currentAuditId = (new Random ()).Next ();
						currentAuditStartedAt = CurrentTime.UtcNow;
					}
					logger.Debug (logTag, "  new Id: " + currentAuditId);

					this.OnAuditRequested (currentAuditId, options);
					logger.StartTask ("DoAudit()");

					// An as-of time at or beyond the Auditor's latest timestamp is replaced with
					// the current UTC time.
					if (options.AuditAsOf >= this.auditor.MaxTimestamp) {
						options.AuditAsOf = CurrentTime.UtcNow;
					}

					logger.Debug (logTag, "AuditTimestamp: " + options.AuditAsOf);
					// The callback reads the static currentAuditId when it runs, not the id this
					// call created, and passes that to AuditComplete.
					this.DoAudit (currentAuditId, options).ExecuteAsync (result => {
						logger.Debug (logTag, "Audit should have finished.");
				    	AuditComplete (currentAuditId, options, result);
					});
					logger.Debug (logTag, "Audit should be running now (in the background)...");
					logger.EndTask ("DoAudit()");
				} else {
					logger.Debug (logTag, "  another audit requested.");
					// The follow-up run started by AuditComplete passes false here, so it cannot
					// queue yet another run.
					if (canQueueAnotherAudit) {
						lock (locker) {
							triggerAnotherAuditWhenComplete = true;
						}
					}
					return;
				}
			} catch (Exception ex) {
				logger.Debug (logTag, "  ERROR: " + ex.Message);
				// Failures while starting are reported through AuditError and the error log, not
				// thrown to the caller.
				this.OnAuditError (currentAuditId, options, ex);
				ErrorLogger.Log (ex);
			}
			logger.Debug (logTag, "Audit() Ended. Id: " + currentAuditId + " triggerAnother: " + triggerAnotherAuditWhenComplete.ToString ());

		}

		/// <summary>
		/// The completed event is raised first; the run state is cleared afterwards on every path,
		/// so a handler that calls Audit sees the finishing run still marked as active.
		/// </summary>
		private void AuditComplete (int auditId, AuditOptions options, AuditResults results)
		{
			this.OnAuditCompleted (auditId, options, results);
			logger.Debug (logTag, "  auditId: " + auditId + " currentAuditId: " + currentAuditId + " triggerAnother: " + triggerAnotherAuditWhenComplete.ToString ());

			if (auditId != currentAuditId || triggerAnotherAuditWhenComplete) {
		
				lock (locker) {
					currentAuditId = 0;
					currentAuditStartedAt = DateTime.MinValue;
				}

				// Clears the flag, then runs again with the same options object; the Promise
				// callback of that run calls back into this method.
				if (triggerAnotherAuditWhenComplete) {
					lock (locker) {
						triggerAnotherAuditWhenComplete = false;
					}
					Audit (options, "AuditService.AnotherAudit", false);
				}
			} else {
				lock (locker) {
					currentAuditId = 0;
					currentAuditStartedAt = DateTime.MinValue;
				}
			}
		}



		/// <summary>
		/// Replays the options into the shared Auditor and resolves the Promise with the results.
		/// Step records how far the work got for the error log.
		/// </summary>
		private Promise<AuditResults> DoAudit (int auditId, AuditOptions options)
		{
			return new Promise<AuditResults> (result => {

				var step = 1;

				logger.StartTask ("Whole Audit");
				// Results supplied in the options are reused and filled in place; otherwise a
				// fresh object is used.
				AuditResults results = options.AuditResults ?? new AuditResults ();
				results.AuditAsOf = options.AuditAsOf;

				var limitsResult = new List<HosRule> ();
				var restResult = new List<RestForcast> ();
				var violations = new List<HosViolation> ();

				try {

					logger.StartTask ("Audit - Clear Data");
					// Removes all duty and jurisdiction moments held over the Auditor's whole
					// timestamp range, so moments from an earlier run do not mix with this one.
					this.auditor.ClearDutyMoments (auditor.MinTimestamp, auditor.MaxTimestamp);
					this.auditor.ClearJurisdictionMoments (auditor.MinTimestamp, auditor.MaxTimestamp);
					logger.EndTask ("Audit - Clear Data");

					var levelOfService = 0;

					logger.StartTask ("Audit - Load points from DB");
					// Only the end of the current log range is used, as the end time passed to
					// GetViolations.
					var logDateRange = ((DateRange)RootWorkItem.Items ["CurrentLogRange"]);
					var from = logDateRange.FromUtc;
					var to = logDateRange.ToUtc;

					// Sort them by DateTime, but handle matches specially
					// if there are two dates that are the same (but have different statuses)
					// we need to sort them so that they will actually insert properly later on
					// when we call AddDutyMoment();
					options.DutyMoments.Sort (new DutySettingReplayComparer ());
					logger.EndTask ("Audit - Load points from DB");

					this.auditor.DriverCode = options.Driver;
					this.auditor.LogStartTime = options.LogStartTime;

					// levelOfService is set to 0 just above, so this block always runs.
					if (levelOfService == 0) {
						logger.StartTask ("Audit - Add points to Auditor");
						foreach (var dutyMoment in options.DutyMoments) {
							// Only duty statuses 1 to 4 with a timestamp before 19 January 2048
							// are passed to the Auditor; all other moments are skipped.
							if (dutyMoment.DutyStatus >= 1 && dutyMoment.DutyStatus <= 4 && dutyMoment.TimestampUtc < new DateTime (2048, 1, 19)) {
								logger.Debug ("AUDITDATA", dutyMoment.TimestampUtc.ToString ("MM/dd/yy h:mm:ss tt") + " - " + dutyMoment.DutyStatus);
								this.auditor.AddDutyMoment (dutyMoment.TimestampUtc, dutyMoment.DutyStatus);
							}
						}

						logger.EndTask ("Audit - Add points to Auditor");

						logger.StartTask ("Audit - add jurisdictions to Auditor");

						foreach (var jurisdiction in options.Jurisdictions) {
							this.auditor.AddJurisdictionMoment (jurisdiction.TimestampUtc, jurisdiction.Value);
						}
						logger.EndTask ("Audit - add jurisdictions to Auditor");

						if (options.AuditForForcast) {
							logger.StartTask ("Audit - GetForcast");
							// Forecast entries whose rest type is "EndOfDay" are dropped; the rest
							// are copied into the app's RestForcast type.
							foreach (var restForcast in this.auditor.GetForcast (options.DefaultJurisdiction, options.AuditAsOf).RestForcasts) {
								if (restForcast.RestType != "EndOfDay") {
									restResult.Add (new Eclipse.Logbook.Types.RestForcast () {
										TargetRest = restForcast.TargetRest,
										MinimumRest = restForcast.MinimumRest,
										RestType = restForcast.RestType,
										AvailableIncrease = restForcast.AvailableIncrease,
										CurrentAvailable = restForcast.CurrentAvailable,
										DoesAvailabilityIncrease = restForcast.DoesAvailableIncrease,
										DutyStatuses = restForcast.DutyStatuses,
										NewAvailable = restForcast.NewAvailable
									});
								}
							}
							logger.EndTask ("Audit - GetForcast");
						}

						if (options.AuditForCurrentStats) {
							logger.StartTask ("Audit - GetCurrentStatus");
							logger.Debug (logTag, "Audit AsOf: " + options.AuditAsOf + " (utc)");
							logger.Debug (logTag, "Audit AsOf: " + options.AuditAsOf.UtcToLocal ("Mountain") + " (mountain)");

							step = 2;
							var restAvailable = TimeSpan.MaxValue;
							var snapshot = this.auditor.GetCurrentStatus (options.DefaultJurisdiction, options.AuditAsOf, 1, options.AddDrivingToEnd);
							step = 3;
							foreach (var element in snapshot) {
								// The per-day OffDuty, Driving and OnDuty rules are left out of
								// the limits list.
								if (element.Rule != "OffDutyPerDay" && element.Rule != "DrivingPerDay" && element.Rule != "OnDutyPerDay") {
									limitsResult.Add (new HosRule () {
										Jurisdiction = element.Jurisdiction,
										Rule = element.Rule,
										RuleType = element.RuleType,
										Timestamp = element.Timestamp,
										Available = element.Available,
										Limit = element.Limit,
										Used = element.Used
									});
									logger.Debug (logTag, "HOS - " + element.RuleType + " time: " + element.Timestamp.UtcToLocal ("Mountain") + " avail: " + element.Available);
								}
							}
							logger.EndTask ("Audit - GetCurrentStatus");
						}

						step = 4;
						if (options.AuditForViolations) {
							logger.StartTask ("Audit - GetViolations");

							foreach (var element in this.auditor.GetViolations(options.DefaultJurisdiction, 75.0F, to)) {
								violations.Add(new HosViolation(){
									DriverCode = element.DriverCode,
									Rule = element.Rule,
									Jurisdiction = element.Jurisdiction,
									StartTime = element.StartTime,
									EndTime = element.EndTime,
									TimeInViolation = element.TimeInViolation,
									TotalTimeInViolation = element.TotalTimeInViolation,
									TimeOverLimit = element.TimeOverLimit,
									CycleNumberOfDays = element.CycleNumberOfDays,
									LimitSize = element.LimitSize,
									RestRequiredSize = element.RestRequiredSize
								}) ;
							}

							logger.EndTask ("Audit - GetViolations");
						}

						step = 5;
						// Renames the remaining limits and may add a Shift entry; see
						// patchedUpLimits.
						results.HosRules = patchedUpLimits(options.AuditAsOf, limitsResult);

						results.RestForcasts = restResult;
						results.HosViolations = violations;
						results.LastAuditTimestamp = CurrentTime.UtcNow;
					}
				} catch (Exception ex) {
					// An exception is only logged. The Promise is still resolved below, with
					// whatever results held when the failure happened.
					logger.Error (logTag, "ERROR - Audit failed, most likely during pause, stop, or destroy: " + ex.Message + " step: " + step);
				}

				logger.EndTask ("Whole Audit");
				result.Set (results);
			});
		}

		/// <summary>
		/// Clears the static id and follow-up flag so the next Audit call starts a new run;
		/// currentAuditStartedAt is left unchanged.
		/// </summary>
		public void Reset ()
		{
			AuditService.currentAuditId = 0;
			AuditService.triggerAnotherAuditWhenComplete = false;
		}

		/// <summary>
		/// Changes the given list in place and returns it. When the status snapshot left exactly
		/// three limits, a Shift rule is inserted at index 2 with 14 hours available, none used,
		/// and a timestamp 14 hours from now.
		/// </summary>
		private List<HosRule> patchedUpLimits (DateTime auditTimeUtc, List<HosRule> originalLimits)
		{
			if (originalLimits.Count == 3) {
				originalLimits.Insert (2, new HosRule () { Rule = "Shift", Available = new TimeSpan (14, 0, 0), Used = new TimeSpan (0, 0, 0), Timestamp = CurrentTime.UtcNow.Add (new TimeSpan (14, 0, 0)) });
			}

			foreach (HosRule limit in originalLimits) {
				// Name checks ignore case. For a multiday limit the timestamp becomes audit time
				// plus available time, for example 08:00 UTC with 20 h available gives 04:00 UTC
				// the next day.
				if (limit.Rule.ToLower () == "multiday") {
					limit.Rule = "Cycle";
					limit.Timestamp = auditTimeUtc.Add (limit.Available);
				} else {
					if (limit.Rule.ToLower () == "restbreak") {
						limit.Rule = "Break";
					}
					if (limit.Rule.ToLower () == "driving") {
						limit.Rule = "Drive";
					}
					if (limit.Rule.ToLower () == "shift") {
						limit.Rule = "Shift";
					}
				}
			}

			return originalLimits;
		}

		/// <summary>
		/// Builds the rest goals a driver can aim for, using the rest in progress at
		/// currentTimestamp; it returns an empty list when no rest is in progress.
		/// </summary>
		public List<RestTarget> GetRestTargets (DateTime currentTimestamp)
		{
			DutyGridController dutyGridController = RootWorkItem.Services.Get<DutyGridController> ();
			DateRange range = ((DateRange)RootWorkItem.Items ["CurrentLogRange"]);
			List<RestTarget> possibleResetables = new List<RestTarget> ();

			DateTime? startedRestAt = dutyGridController.History.RestStartedAt (currentTimestamp);
			if (startedRestAt == null) {
				return possibleResetables;
			}

			// The 30 minute, 10 hour and 34+ targets are measured from the start of the current
			// rest; the 2 and 8 hour targets use the splittable rest start.
			possibleResetables.Add (new RestTarget ("30 min", new TimeSpan (0, 30, 0), startedRestAt.Value, startedRestAt.Value.Add (new TimeSpan (0, 30, 0))));

			// are we eligable for a 2 hour or a 8 hour break?
			DateTime? splitableRestAt = dutyGridController.History.SplittableRestStartedAt (currentTimestamp);
			if (splitableRestAt != null) {
				possibleResetables.Add (new RestTarget ("2 hour", new TimeSpan (2, 00, 0), splitableRestAt.Value, splitableRestAt.Value.Add (new TimeSpan (2, 0, 0))));
				possibleResetables.Add (new RestTarget ("8 hour", new TimeSpan (8, 00, 0), splitableRestAt.Value, splitableRestAt.Value.Add (new TimeSpan (8, 0, 0))));
			}

			possibleResetables.Add (new RestTarget ("10 hour", new TimeSpan (10, 0, 0), startedRestAt.Value, startedRestAt.Value.Add (new TimeSpan (10, 0, 0))));
			var restInterval = next34HourRestartCompletesAtUtc (startedRestAt.Value, range.Timezone);
			// Unlike the fixed lengths above, this duration is the time left from currentTimestamp
			// until the reset completes.
			possibleResetables.Add (new RestTarget ("34+ reset", restInterval.Subtract (currentTimestamp), startedRestAt.Value, restInterval));

			return possibleResetables;
		}

		/// <summary>
		/// Returns the later of two times: rest start plus 34 hours, and 05:00 local after the
		/// first 01:00 to 05:00 window that falls fully inside the rest. For example, a rest
		/// starting at 02:00 local Monday gives 05:00 Wednesday, which is later than 12:00 Tuesday.
		/// A rest starting at 20:00 Monday gives 06:00 Wednesday, which is later than 05:00
		/// Wednesday.
		/// </summary>
		private DateTime next34HourRestartCompletesAtUtc (DateTime startedRestUtc, string timezone)
		{
			DateTime restAt = startedRestUtc.UtcToLocal (timezone);
			DateTime morningTwilightStart = new DateTime (restAt.Year, restAt.Month, restAt.Day, 1, 0, 0);
			DateTime morningTwilightEnd = new DateTime (restAt.Year, restAt.Month, restAt.Day, 5, 0, 0);
			// A rest beginning at or before 01:00 local covers that day's window, so the next
			// morning is used; otherwise the morning after that.
			DateTime afterFirstNightPassedIn34Hours = morningTwilightEnd.AddDays (restAt <= morningTwilightStart ? 1 : 2).LocalToUtc (timezone);
			DateTime offPlus34hours = startedRestUtc.AddHours (34);
			return afterFirstNightPassedIn34Hours > offPlus34hours ? afterFirstNightPassedIn34Hours : offPlus34hours;
		}


		/// <summary>
		/// This method is used to audit the log in its background thread, so that we don't cause slowness or get exceptions if the Auditor
		/// dll is ever updated with new values for it's Rules, Reasons, Or RuleTypes enums.
		/// </summary>
		/// <returns>The results.</returns>
		public List<AuditSnapshot> AuditForCurrentStatus(string rule, DateTime asOf, List<DutyMoment> dutyMoments) {
			// A separate Auditor used only for this call and disposed afterwards, so the shared
			// auditor and Recaps are left untouched. Every duty moment is added, without the
			// status and date filter that DoAudit applies.
			using (var backgroundAuditor = new Auditor()) {
				foreach (var dutyMoment in dutyMoments) {
					backgroundAuditor.AddDutyMoment(dutyMoment.TimestampUtc, dutyMoment.DutyStatus);
				}

				return backgroundAuditor.GetCurrentStatus(rule, asOf, 1, true);
			}
		}

		/// <summary>
		/// This method is used to audit the log in its background thread, so that we don't cause slowness or get exceptions if the Auditor
		/// dll is ever updated with new values for it's Rules, Reasons, Or RuleTypes enums.
		/// </summary>
		/// <returns>The results.</returns>
		public Forcast AuditForForcast(string rule, DateTime asOf, List<DutyMoment> dutyMoments) {
			// Same pattern as AuditForCurrentStatus, but it returns the engine's forecast as is,
			// including any "EndOfDay" entries that DoAudit drops.
			using (var backgroundAuditor = new Auditor()) {
				foreach (var dutyMoment in dutyMoments) {
					backgroundAuditor.AddDutyMoment(dutyMoment.TimestampUtc, dutyMoment.DutyStatus);
				}

				return backgroundAuditor.GetForcast(rule, asOf);
			}
		}
	}

	/// <summary>
	/// Event payload shaped like AuditEventArgs, carrying data load options and results; the
	/// shorter constructors leave DataLoadResults or Exception null.
	/// </summary>
	public class DataLoadEventArgs : EventArgs
	{
		public DataLoadEventArgs (int uniqueId, DataLoadOptions options, DataLoadResults results, Exception exception)
		{
			DataLoadUniqueId = uniqueId;
			DataLoadOptions = options;
			DataLoadResults = results;
			Exception = exception;
		} 

		public DataLoadEventArgs (int uniqueId, DataLoadOptions options)
			: this(uniqueId, options, null, null)
		{
		} 

		public DataLoadEventArgs (int uniqueId, DataLoadOptions options, DataLoadResults results)
			: this(uniqueId, options, results, null)
		{
		}

		public DataLoadEventArgs (int uniqueId, DataLoadOptions options, Exception exception)
			: this(uniqueId, options, null, exception)
		{
		}

		public DataLoadOptions DataLoadOptions { get; private set; }

		public DataLoadResults DataLoadResults { get; private set; }

		public int DataLoadUniqueId{ get; private set; }

		public Exception Exception { get; private set; }
	}

}
