/*
 * Audits a driver's duty log against jurisdiction rules and answers status and forecast queries.
 * Callers fill the timelines inside FLogData through the Add and Clear methods, which convert
 * DateTime values into the integer timestamps used internally. A range audit makes three passes
 * (spanning calculators per jurisdiction segment, average speed per log day, then day
 * calculators), and a separate multiday pass follows. ActivateJurisdiction sets FJurisdictionSlot,
 * the index shared by the spanning and multiday calculator lists that CurSpanningAudit and
 * CurMultidayAudit read. Status and forecast queries back up the duty timeline, append
 * hypothetical duty moments, audit them and restore the timeline. Results come back through
 * gateway events, through the Violations and Recaps lists, or through the fields behind the Raw
 * and TimeSpan properties.
 */
using System;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using TLogDutyStatus = PrireTo.Audit.LogData.TLogDutyStatus;

namespace PrireTo.Audit
{
	public partial class Auditor : IDisposable
	{
		/// <summary>
		/// Set at the end of Dispose(bool) so that a second call does nothing.
		/// </summary>
		private bool disposed;
		private TViolationGateway FViolationGateway;
		private TJurisdictions FJurs;
		/// <summary>
		/// Holds the point last passed to SetTimestamp. Assigning it through the Timestamp property
		/// also activates a jurisdiction and moves the current spanning calculator.
		/// </summary>
		private int FTimestamp;
		private TLogData FLogData;
		/// <summary>
		/// Holds a __Global.TAuditModeRec value cast to int. The range audits set Start, and
		/// DoAuditPoint defaults to Middle.
		/// </summary>
		private int FAuditMode;
		/// <summary>
		/// Overwritten by each spanning, log-speed or multiday range audit with the widened zone
		/// that audit works on.
		/// </summary>
		private int FAffectedZoneStart;
		private int FAffectedZoneFinish;
		/// <summary>
		/// The driving, on-duty, shift and unbroken-driving figures are copied from the current
		/// spanning calculator only by DoAuditPoint. They keep those values until the next
		/// DoAuditPoint.
		/// </summary>
		private int FDrivingAvailable;
		private int FDrivingUsed;
		private int FDrivingLimit;
		/// <summary>
		/// Index into both FSpanningCalculators and FMultidayCalculators for the active
		/// jurisdiction. It is -1 while ActivateJurisdiction searches, and the two lists must be
		/// appended in step for one index to fit both.
		/// </summary>
		private int FJurisdictionSlot;
		/// <summary>
		/// These log-speed figures come from the last CalculateLogSpeeds run, which covers one log
		/// day. Callers read them straight after that run.
		/// </summary>
		private float FLogSpeedActualDistance;
		private int FLogSpeedActualDrivingTime;
		private float FLogSpeedActualSpeed;
		private int FLogSpeedFinishTime;
		private float FLogSpeedMaxDistance;
		private float FLogSpeedMaxSpeed;
		private int FLogSpeedShortestPossibleDrivingTime;
		private int FLogSpeedStartTime;
		/// <summary>
		/// The multiday figures are assigned only in DoAuditPoint, so RawMultidayLimit in
		/// DoGetCurrentStatus reflects the most recent DoAuditPoint.
		/// </summary>
		private int FMultidayAvailable;
		private TMultidayCalculatorList FMultidayCalculators;
		private int FMultidayUsed;
		private int FMultidayLimit;
		private TAuditCompleteEvent FOnAuditComplete;
		private int FOndutyAvailable;
		private int FOndutyUsed;
		private int FOndutyLimit;
		private TMultiDayDetailsEvent FOnMultidayDetails;
		private TMultiDayTotalsEvent FOnMultidayTotals;
		private TRequestEditedDatesEvent FOnRequestEditedDates;
		private int FShiftAvailable;
		private int FShiftUsed;
		private int FShiftLimit;
		private TSpanningCalculatorList FSpanningCalculators;
		private int FUnbrokenDrivingAvailable;
		private int FUnbrokenDrivingUsed;
		private int FUnbrokenDrivingLimit;
		/// <summary>
		/// Cutoff that AddHistoryToRecap compares resets against. GetRecapHistory and
		/// DoGetCurrentStatus set it.
		/// </summary>
		private DateTime TheEndOfTime;
		/// <summary>
		/// Receives a TViolation from ViolationFound whenever that method is the gateway's handler.
		/// DoGetCurrentStatus and DoGetViolations clear it before auditing.
		/// </summary>
		private TViolationList Violations;
		/// <summary>
		/// int.MinValue means no extra moment is recorded. NoteEffectiveDateJurisdictionChanges
		/// sets it, and ClearEffectiveDateJurisdictionChanges deletes the jurisdiction moment at
		/// that timestamp and resets the field.
		/// </summary>
		private int FJurisdictionAddedAtBeginningOfDataTimestamp;
		/// <summary>
		/// Assigned only in GetRecapHistory, which also installs MultiDayDetails as the handler
		/// that fills it.
		/// </summary>
		private System.Collections.Generic.List<Recap> Recaps;
		/// <summary>
		/// Built by DoCreate with one calculator per jurisdiction that has day limits.
		/// AuditDaysForEditedRange picks calculators by jurisdiction full name.
		/// </summary>
		internal TDayCalculatorList DayCalculators;

		/// <summary>
		/// Details handler installed by GetRecapHistory; it turns one multiday callback into a
		/// Recap. Float hour values are split into whole hours plus minutes from the fraction, so
		/// available 2.5 becomes 2 h 30 min. The recap is dated the day before the midnight passed
		/// in.
		/// </summary>
		private void MultiDayDetails (string aDriverCode, DateTime auditDateAsMidnightTomorrow, string juris, int multidayTier, float available, float used, float usedOnDay, float forecast, float multidayRuleHours, int multiDayRuleNumDays, TDateTimeList historyDateTimeList, DateTime timeOfLastReset)
		{
			// Callbacks dated after a fixed cutoff produce no recap.
			if (auditDateAsMidnightTomorrow > new DateTime (2048, 1, 1))
				return;
			var recap = new Recap ();
			recap.DriverCode = DriverCode;
			recap.Jurisdiction = juris;
			recap.Tier = multidayTier;
			recap.Date = auditDateAsMidnightTomorrow.AddDays (-1);
			recap.Available = new TimeSpan ((int)available, Convert.ToInt32 (((available) - __Global.Truncate (available)) * 60), 0);
			recap.WorkedToday = new TimeSpan ((int)usedOnDay, Convert.ToInt32 (((usedOnDay) - __Global.Truncate (usedOnDay)) * 60), 0);
			recap.Forecast = new TimeSpan ((int)forecast, Convert.ToInt32 (((forecast) - __Global.Truncate (forecast)) * 60), 0);
			recap.CycleHours = new TimeSpan ((int)multidayRuleHours, Convert.ToInt32 (((multidayRuleHours) - __Global.Truncate (multidayRuleHours)) * 60), 0);
			recap.CycleDays = multiDayRuleNumDays;
			recap.LastResetAt = timeOfLastReset;
			AddHistoryToRecap (historyDateTimeList, recap, timeOfLastReset);
			Recaps.Add (recap);
		}

		/// <summary>
		/// Copies history values into the recap. An entry keeps its value if it is dated no earlier
		/// than one day before lastReset, and every entry keeps its value when lastReset lies more
		/// than a day after TheEndOfTime. All other entries are added as 0. Example: with a reset
		/// at day 10, entries from day 9 on keep their values and earlier ones become 0.
		/// </summary>
		private void AddHistoryToRecap (TDateTimeList history, Recap aRecap, DateTime lastReset)
		{
			var dayAfterEndOfTime = TheEndOfTime.AddDays (1);
			var lastResetAfterEndOfTime = (lastReset > dayAfterEndOfTime);
			// The index stops at Count - 2, so the final entry is not copied, and a list of zero
			// or one entries adds nothing.
			for (var j = 0; j < (history.Count - 1); j++) {
				if (lastResetAfterEndOfTime)
					aRecap.AddHistoryItem (history [j].DateTime, Convert.ToDouble (history [j].Data));
				else if (history [j].DateTime >= lastReset.AddDays (-1))
					aRecap.AddHistoryItem (history [j].DateTime, Convert.ToDouble (history [j].Data));
				else
					aRecap.AddHistoryItem (history [j].DateTime, 0.0);
			}
		}

		/// <summary>
		/// Handler that DoGetCurrentStatus and DoGetViolations swap in. It converts the system
		/// times and spans to internal units and appends one TViolation to Violations, which those
		/// callers read afterwards.
		/// </summary>
		private void ViolationFound (string auditDriverCode, string jurisCode, TViolationIndicator ruleType, DateTime start, DateTime finish, TimeSpan timeInViolation, TimeSpan totalTimeInViolation, TimeSpan timeOverLimit, TimeSpan restDeficit, TimeSpan limitSize, TimeSpan restReqSize, int multidayNumDays)
		{
			var v = new TViolation ();
			v.DriverCode = DriverCode;
			v.Jurisdiction = jurisCode;
			v.Rule = ruleType;
			v.StartTime = __Global.TimestampSysToEs (start);
			v.EndTime = __Global.TimestampSysToEs (finish);
			v.TimeInViolation = __Global.ElapsedTimeSysToEs (timeInViolation);
			v.TotalTimeInViolation = __Global.ElapsedTimeSysToEs (totalTimeInViolation);
			v.TimeOverLimit = __Global.ElapsedTimeSysToEs (timeOverLimit);
			v.LimitSize = __Global.ElapsedTimeSysToEs (limitSize);
			v.RestRequiredSize = __Global.ElapsedTimeSysToEs (restReqSize);
			v.CycleNumberOfDays = multidayNumDays;
			Violations.Add (v);
		}

		/// <summary>
		/// Clears the details handler on every multiday calculator that already exists. Audits that
		/// want details attach it again; AuditMultidayEditedRange does this per calculator, and
		/// NewAuditMultidayEditedRange passes it to the calculators it creates.
		/// </summary>
		private void ResetAuditor ()
		{
			for (var j = 0; j <= FMultidayCalculators.Count - 1; j++) {
				FMultidayCalculators [j].OnMultidayDetails = null;
			}
		}

		/// <summary>
		/// Order matters here. The jurisdiction timeline is moved to the point first, so
		/// ActivateJurisdiction picks the slot in force there. Only then are the mode and the
		/// timestamp given to that slot's spanning calculator. AuditSpanningEditedRange steps
		/// calculators forward by assigning Timestamp repeatedly.
		/// </summary>
		private void SetTimestamp (int value)
		{
			FTimestamp = value;
			FLogData.JurisdictionTimeline.MoveOnOrBefore (value);
			ActivateJurisdiction (FLogData.JurisdictionTimeline.JurisCode, value);
			CurSpanningAudit.AuditMode = AuditMode;
			CurSpanningAudit.Timestamp = value;
		}

		private string GetDefaultJurisdiction ()
		{
			return FLogData.DefaultJurisdiction;
		}

		private float GetDefaultSpeedLimit ()
		{
			return FLogData.DefaultSpeedLimit;
		}

		private int GetDriverTimezoneId ()
		{
			return FLogData.DriverTimezoneId;
		}

		/// <summary>
		/// Reverses NoteEffectiveDateJurisdictionChanges. For each jurisdiction entry, the timeline
		/// moment lying exactly at that entry's effective timestamp is deleted when the entry found
		/// under that moment's code carries the entry's name. Moments at other timestamps are left
		/// alone.
		/// </summary>
		private void ClearEffectiveDateJurisdictionChanges (TJurisdictionTimeline aJurisdictionTimeline)
		{
			for (var j = 0; j <= FJurs.Count - 1; j++) {
				var jurisCode = FJurs [j].Name;
				aJurisdictionTimeline.MoveOnOrBefore (FJurs [j].EffectiveTimestamp);
				if (aJurisdictionTimeline.Timestamp == FJurs [j].EffectiveTimestamp) {
					var jurisdiction = FJurs.FindByNameAndEffectiveDate (aJurisdictionTimeline.JurisCode, FJurs [j].EffectiveTimestamp);
					if (jurisdiction.Name == jurisCode)
						aJurisdictionTimeline.DeleteRange (FJurs [j].EffectiveTimestamp, FJurs [j].EffectiveTimestamp);
				}
			}
			// Also deletes the single moment at the recorded timestamp and resets the marker, so
			// that a later Note call starts clean.
			if (FJurisdictionAddedAtBeginningOfDataTimestamp > int.MinValue) {
				aJurisdictionTimeline.DeleteRange (FJurisdictionAddedAtBeginningOfDataTimestamp, FJurisdictionAddedAtBeginningOfDataTimestamp);
				FJurisdictionAddedAtBeginningOfDataTimestamp = int.MinValue;
			}
		}

		private void SetDefaultJurisdiction (string Value)
		{
			FLogData.DefaultJurisdiction = Value;
		}

		private void SetDefaultSpeedLimit (float Value)
		{
			FLogData.DefaultSpeedLimit = Value;
		}

		private void SetDriverTimezoneId (int Value)
		{
			FLogData.DriverTimezoneId = Value;
		}

		/// <summary>
		/// Day-limit pass of DoAuditRange. The edited range is widened to log-start bounds around
		/// rests, both ends are marked in the anchor timeline, and per-day violations are cleared
		/// over the clearing range. Then, for each jurisdiction segment from affectedStart onward,
		/// every day calculator whose full name matches runs over the whole affected range, not
		/// just over that segment.
		/// </summary>
		private void AuditDaysForEditedRange (int start, int finish)
		{
			int affectedStart = new int ();
			int affectedFinish = new int ();
			int clearViolStart = new int ();
			int clearViolFinish = new int ();
			CalculateAndGetAffectedRangeForDayAudits (start, finish, ref affectedStart, ref affectedFinish, ref clearViolStart, ref clearViolFinish);
			FLogData.AnchorTimeline.QuickInsert (affectedStart);
			FLogData.AnchorTimeline.QuickInsert (affectedFinish);
			ViolationGateway.ClearViolationRange (FLogData.DriverCode, (int)TAuditType.PerDay, clearViolStart, clearViolFinish, "");
			AuditMode = (int)__Global.TAuditModeRec.Start;
			FLogData.JurisdictionTimeline.MoveOnOrBefore (affectedStart);
			var curStamp = FLogData.JurisdictionTimeline.Timestamp;
			// The loop ends at the first jurisdiction moment at or past affectedFinish. A
			// calculator whose jurisdiction appears in several segments runs once per segment.
			while (curStamp < affectedFinish) {
				var jurisdiction = FJurs.FindByNameAndEffectiveDate (FLogData.JurisdictionTimeline.JurisCode, FLogData.JurisdictionTimeline.Timestamp);
				for (var j = 0; j <= DayCalculators.Count - 1; j++) {
					if (jurisdiction.FullName == DayCalculators [j].GetJurisdictionFullName ()) {
						// The gateway and the log data are given to the calculator again before
						// each run, so that later changes to either field reach it.
						DayCalculators [j].SetViolationGateway (FViolationGateway);
						DayCalculators [j].LogData = FLogData;
						DayCalculators [j].CalculateRange (affectedStart, affectedFinish);
					}
				}
				// MoveOnOrAfter(curStamp + 1) moves strictly past the current moment, so every
				// pass makes progress.
				FLogData.JurisdictionTimeline.MoveOnOrAfter (curStamp + 1);
				curStamp = FLogData.JurisdictionTimeline.Timestamp;
			}
		}

		/// <summary>
		/// These getters only convert the fields last copied by DoAuditPoint into TimeSpan values;
		/// nothing is recomputed here.
		/// </summary>
		private TimeSpan GetDrivingAvailable ()
		{
			return __Global.ElapsedTimeEsToSys (FDrivingAvailable);
		}

		private TimeSpan GetDrivingUsed ()
		{
			return __Global.ElapsedTimeEsToSys (FDrivingUsed);
		}

		private TimeSpan GetDrivingLimit ()
		{
			return __Global.ElapsedTimeEsToSys (FDrivingLimit);
		}

		/// <summary>
		/// LogStartTime is the offset added to day timestamps throughout, for example in
		/// AuditAndResetRange and in GetLogStartForTimestamp calls.
		/// </summary>
		private TimeSpan GetLogStartTime ()
		{
			return __Global.ElapsedTimeEsToSys (FLogData.LogStartTime);
		}

		private TimeSpan GetMultidayAvailable ()
		{
			return __Global.ElapsedTimeEsToSys (FMultidayAvailable);
		}

		private TimeSpan GetMultidayUsed ()
		{
			return __Global.ElapsedTimeEsToSys (FMultidayUsed);
		}

		private TimeSpan GetMultidayLimit ()
		{
			return __Global.ElapsedTimeEsToSys (FMultidayLimit);
		}

		private TimeSpan GetOndutyAvailable ()
		{
			return __Global.ElapsedTimeEsToSys (FOndutyAvailable);
		}

		private TimeSpan GetOndutyUsed ()
		{
			return __Global.ElapsedTimeEsToSys (FOndutyUsed);
		}

		private TimeSpan GetOndutyLimit ()
		{
			return __Global.ElapsedTimeEsToSys (FOndutyLimit);
		}

		private TimeSpan GetShiftAvailable ()
		{
			return __Global.ElapsedTimeEsToSys (FShiftAvailable);
		}

		private TimeSpan GetShiftUsed ()
		{
			return __Global.ElapsedTimeEsToSys (FShiftUsed);
		}

		private TimeSpan GetShiftLimit ()
		{
			return __Global.ElapsedTimeEsToSys (FShiftLimit);
		}

		private TimeSpan GetUnbrokenDrivingAvailable ()
		{
			return __Global.ElapsedTimeEsToSys (FUnbrokenDrivingAvailable);
		}

		private TimeSpan GetUnbrokenDrivingUsed ()
		{
			return __Global.ElapsedTimeEsToSys (FUnbrokenDrivingUsed);
		}

		private TimeSpan GetUnbrokenDrivingLimit ()
		{
			return __Global.ElapsedTimeEsToSys (FUnbrokenDrivingLimit);
		}

		private void SetLogStartTime (TimeSpan Value)
		{
			FLogData.LogStartTime = __Global.ElapsedTimeSysToEs (Value);
		}

		private TDutyTimeline GetDutyTimeline ()
		{
			return FLogData.DutyTimeline;
		}

		/// <summary>
		/// Finds or creates the calculator pair for the jurisdiction in force at aTimestamp and
		/// stores its index in FJurisdictionSlot. The match is made on FullName, not on the short
		/// code.
		/// </summary>
		private void ActivateJurisdiction (string aJurName, int aTimestamp)
		{
			int j, k, i;
			string jurFullName;

			var jur = FJurs.FindByNameAndEffectiveDate (aJurName, aTimestamp);
			jurFullName = jur.FullName;
			FJurisdictionSlot = -1;
			i = 0;

			// Linear search of the spanning calculators. It stops at the first one whose JurisCode
			// equals the full name.
			while (!((FJurisdictionSlot != -1) || (i >= FSpanningCalculators.Count))) {
				if (FSpanningCalculators [i].JurisCode == jurFullName)
					FJurisdictionSlot = i;
				i++;
			}

			j = FJurs.Count - 1;
			if (FJurisdictionSlot == -1) {
				// On a miss, each jurisdiction entry with this full name appends one multiday
				// calculator and one spanning calculator. Because the two lists grow together, the
				// two Add indexes must agree; if they differ, an exception is thrown.
				for (i = 0; i <= j; i++) {
					if (FJurs [i].FullName == jurFullName) {
						FJurisdictionSlot = FMultidayCalculators.Add (new TMultiTierMultidayCalculator (FLogData, FJurs [i], FViolationGateway));
						// The spanning calculator type is chosen in this order: the "Null"
						// jurisdiction, then short-rest rules, then a positive ShiftExtensionSize,
						// otherwise the plain calculator. For example, a short-rest jurisdiction
						// that also has a shift extension gets the short-rest calculator.
						if (jurFullName == "Null")
							k = FSpanningCalculators.Add (new TNullSpanningCalculator (FLogData, FJurs [i], FViolationGateway));
						else if (FJurs [i].RestType == TRestType.Short)
							k = FSpanningCalculators.Add (new TShortRestSpanningCalculator (FLogData, FJurs [i], FViolationGateway));
						else if (FJurs [i].ShiftExtensionSize > 0)
							k = FSpanningCalculators.Add (new TShiftExtensionSpanningCalculator (FLogData, FJurs [i], FViolationGateway));
						else
							k = FSpanningCalculators.Add (new TSpanningCalculator (FLogData, FJurs [i], FViolationGateway));
						FSpanningCalculators [k].Initialize (FJurs [i].IsLocalLogJurisdiction);
						if (k != FJurisdictionSlot)
							throw new Exception ("Jurisdiction slots unexpectedly out of synch.");
					}
				}
			}

			// A slot still at -1 means no jurisdiction entry carries this full name.
			if (FJurisdictionSlot < 0)
				throw new Exception ("Unknown jurisdiction code: " + jurFullName);
		}

		/// <summary>
		/// Computes average-speed figures for the log day that contains the current position.
		/// Driving lengths are summed, and each driving segment adds speed limit × (length / c1hr)
		/// to the maximum distance. Actual distance comes only from a distance moment that lies
		/// exactly at the day start, and is 0 otherwise. Example: two driving segments of one c1hr
		/// each at limits 100 and 60 give a max distance of 160 and a max speed of 80. An actual
		/// distance of 200 then gives an actual speed of 100 and a shortest possible driving time
		/// of Round(200 / 80 × c1hr) = 2.5 c1hr.
		/// </summary>
		private void CalculateLogSpeeds ()
		{
			int tempStart;

			// The caller's position is saved here and restored at the end, so FLogData is left
			// where the caller had it.
			tempStart = FLogData.Start;
			FLogSpeedStartTime = __Global.GetLogStartForTimestamp (FLogData.Start, FLogData.LogStartTime);
			FLogSpeedFinishTime = FLogSpeedStartTime + TAuditGlobal.cDate;
			FLogData.SpeedLimitTimeline.Shared = true;
			FLogData.JumpTo = FLogSpeedStartTime;
			FLogSpeedActualDrivingTime = 0;
			FLogSpeedMaxDistance = 0;
			// Walks the segments that start before the day end, one Next at a time.
			while (!(FLogData.Start >= FLogSpeedFinishTime)) {
				if (FLogData.DutyStatus == (int)TLogDutyStatus.Driving) {
					FLogSpeedActualDrivingTime += FLogData.Length;
					FLogSpeedMaxDistance = FLogSpeedMaxDistance + FLogData.SpeedLimit * ((float)(FLogData.Length) / (TAuditGlobal.c1hr));
				}
				FLogData.Next ();
			}
			// This moves the distance timeline. AuditLogSpeedEditedRange puts it back on its own
			// moment after this call returns.
			FLogData.LogDistanceTimeline.MoveOnOrBefore (FLogSpeedStartTime);
			if (FLogData.LogDistanceTimeline.Timestamp != FLogSpeedStartTime)
				FLogSpeedActualDistance = 0;
			else
				FLogSpeedActualDistance = FLogData.LogDistanceTimeline.Distance;

			// With no driving in the day, all three results are zero, which also avoids dividing
			// by a zero driving time.
			if (FLogSpeedActualDrivingTime == 0) {
				FLogSpeedActualSpeed = 0;
				FLogSpeedMaxSpeed = 0;
				FLogSpeedShortestPossibleDrivingTime = 0;
			}
			else {
				FLogSpeedActualSpeed = FLogSpeedActualDistance / ((float)(FLogSpeedActualDrivingTime) / (TAuditGlobal.c1hr));
				FLogSpeedMaxSpeed = FLogSpeedMaxDistance / ((float)(FLogSpeedActualDrivingTime) / (TAuditGlobal.c1hr));
				// A max speed of zero or less, for example when every speed limit is 0, sets the
				// shortest driving time to 0 instead of dividing by it.
				if (FLogSpeedMaxSpeed <= 0)
					FLogSpeedShortestPossibleDrivingTime = 0;
				else
					FLogSpeedShortestPossibleDrivingTime = __Global.Round (FLogSpeedActualDistance / FLogSpeedMaxSpeed * TAuditGlobal.c1hr);
			}
			FLogData.SpeedLimitTimeline.Shared = false;
			FLogData.JumpTo = tempStart;
		}

		/// <summary>
		/// Both getters index the lists with FJurisdictionSlot, so they are valid only after
		/// ActivateJurisdiction has run for the current point.
		/// </summary>
		private TSpanningCalculator GetCurSpanningAudit ()
		{
			return FSpanningCalculators [FJurisdictionSlot];
		}

		private TMultidayCalculatorBase GetCurMultidayAudit ()
		{
			return FMultidayCalculators [FJurisdictionSlot];
		}

		private string GetDriverCode ()
		{
			return FLogData.DriverCode;
		}

		private TJurisdictions GetJurisdictions ()
		{
			return FJurs;
		}

		private void SetDriverCode (string value)
		{
			FLogData.DriverCode = value;
		}

		/// <summary>
		/// The handler setters below assign the caller's callback directly to a timeline or to the
		/// violation gateway, replacing any handler set earlier.
		/// </summary>
		private void SetOnShiftExtensionDataAdded (TDataAddedEvent Value)
		{
			FLogData.ShiftExtTimeline.OnDataAdded = Value;
		}

		private void SetOnClearShiftExtensionDataForTimeRange (TClearDataForTimeRangeEvent value)
		{
			FLogData.ShiftExtTimeline.OnClearDataForTimeRange = value;
		}

		private void SetOnNeedMoreDutyStatusData (TNeedMoreDataEvent Value)
		{
			FLogData.DutyTimeline.OnNeedMoreData = Value;
		}

		private void SetOnNeedMoreJurisdictionData (TNeedMoreDataEvent value)
		{
			FLogData.JurisdictionTimeline.OnNeedMoreData = value;
		}

		private void SetOnNeedMoreLogDistanceData (TNeedMoreDataEvent value)
		{
			FLogData.LogDistanceTimeline.OnNeedMoreData = value;
		}

		private void SetOnNeedMoreOilData (TNeedMoreDataEvent Value)
		{
			FLogData.OilTimeline.OnNeedMoreData = Value;
		}

		private void SetOnNeedMoreDeferralEventData (TNeedMoreDataEvent Value)
		{
			FLogData.DeferralTimeline.OnNeedMoreData = Value;
		}

		private void SetOnNeedMoreShiftExtensionData (TNeedMoreDataEvent value)
		{
			FLogData.ShiftExtTimeline.OnNeedMoreData = value;
		}

		private void SetOnNeedMoreSpeedLimitData (TNeedMoreDataEvent value)
		{
			FLogData.SpeedLimitTimeline.OnNeedMoreData = value;
		}

		private void SetOnMultidayResetAdded (TMultidayResetAddedEvent value)
		{
			FLogData.MultidayResetTimeline.OnMultidayResetAdded = value;
		}

		private void SetOnMultidayResetClearRange (TClearDataForTimeRangeEvent value)
		{
			FLogData.MultidayResetTimeline.OnMultidayResetClearRange = value;
		}

		private void SetOnSpeedingViolationFound (TSpeedingViolationFoundEvent value)
		{
			FViolationGateway.OnSpeedingViolationFound = value;
		}

		private void SetOnViolationFound (TViolationFoundEvent value)
		{
			FViolationGateway.OnViolationFound = value;
		}

		private TViolationFoundEvent GetOnViolationFound ()
		{
			return FViolationGateway.OnViolationFound;
		}

		private void SetOnViolationClearRange (TViolationClearRangeEvent value)
		{
			FViolationGateway.OnViolationClearRange = value;
		}

		private void DoAddDutyMoment (int aTimestamp, int aDutyStatus, bool aHasSomeDriving)
		{
			FLogData.DutyTimeline.AddMoment (aTimestamp, aDutyStatus, aHasSomeDriving);
		}

		/// <summary>
		/// Loading is raised only around the grid load. DoAddLogDistanceMoment does the same, and
		/// the other add methods leave Loading alone.
		/// </summary>
		private void DoAddDutyGrid (int logDate, string gridString)
		{
			FLogData.DutyTimeline.Loading = true;
			FLogData.DutyTimeline.AddGrid (logDate, gridString);
			FLogData.DutyTimeline.Loading = false;
		}

		private void DoAddJurisdictionMoment (int aTimestamp, string aJurisCode)
		{
			FLogData.JurisdictionTimeline.AddMoment (aTimestamp, aJurisCode);
		}

		private void DoAddLogDistanceMoment (int aTimestamp, int aDistance)
		{
			FLogData.LogDistanceTimeline.Loading = true;
			FLogData.LogDistanceTimeline.AddMoment (aTimestamp, aDistance);
			FLogData.LogDistanceTimeline.Loading = false;
		}

		private void DoAddOilMoment (int aTimestamp, bool aState)
		{
			FLogData.OilTimeline.AddMoment (aTimestamp, aState);
		}

		private void DoAddDeferralEventMoment (int aTimestamp, int aDeferralDay)
		{
			FLogData.DeferralTimeline.AddMoment (aTimestamp, aDeferralDay);
		}

		private void DoAddShiftExtMoment (int aTimestamp, bool aState)
		{
			FLogData.ShiftExtTimeline.AddMoment (aTimestamp, aState);
		}

		private void DoAddSpeedLimitMoment (int aTimestamp, float aSpeedLimit)
		{
			FLogData.SpeedLimitTimeline.AddMoment (aTimestamp, aSpeedLimit);
		}

		/// <summary>
		/// The arguments are reordered for Upsert: the reset bounds go before the total-rest
		/// bounds, and aDisqualifiedTooFrequent goes before aDisqualifiedNotSpanningOneToFiveTwice.
		/// Keep this mapping if either signature changes. The two float hour values are encoded to
		/// elapsed time first.
		/// </summary>
		private void DoAddMultidayResetMoment (int aTimestamp, int aStartOfTotalRest, int aEndOfTotalRest, int aStartOfReset, int aEndOfReset, bool aManual, bool aQualifies, float aHoursWorked, float aMissingRestHours, string aDisqualificationReason, bool aDisqualifiedNotSpanningOneToFiveTwice, bool aDisqualifiedTooFrequent)
		{
			FLogData.MultidayResetTimeline.Upsert (aTimestamp, aStartOfReset, aEndOfReset, aStartOfTotalRest, aEndOfTotalRest, aManual, aQualifies, aDisqualifiedTooFrequent, aDisqualifiedNotSpanningOneToFiveTwice, aDisqualificationReason, __Global.EncodeHoursToElapsedTime (aHoursWorked), __Global.EncodeHoursToElapsedTime (aMissingRestHours)
			);
		}

		/// <summary>
		/// Audits only the dates the OnRequestEditedDates handler reports. The dates are grouped
		/// into runs in which each date is exactly one cDate after the previous one, and each run
		/// is audited with DoAuditRange. One multiday audit then spans from the first edited date
		/// to one cDate past lastLog. Example: dates D, D+cDate and D+3cDate give the runs [D,
		/// D+cDate] and [D+3cDate].
		/// </summary>
		private void DoAuditDriver (int lastLog)
		{
			int startOfLog;
			int j;
			int rangeStart = 0;
			int rangeFinish = 0;

			// startOfLog serves two purposes: it marks firstRecognizedFileDate as not yet found,
			// and it is the sentinel value that IncludeDayInRange ignores.
			startOfLog = __Global.EncodeEsTimestamp (1980, 1, 1, 0, 0, 0);

			var editedDates = new TDateTimeList ();
			if (FOnRequestEditedDates != null)
				FOnRequestEditedDates (ref editedDates);
			var firstRecognizedFileDate = startOfLog;
			j = 0;
			int prevLogDate = int.MinValue;
			ResetRange (ref rangeStart, ref rangeFinish);
			while (j < editedDates.Count) {
				if (prevLogDate == int.MinValue) {
					ResetRange (ref rangeStart, ref rangeFinish);
					if (firstRecognizedFileDate == startOfLog)
						firstRecognizedFileDate = editedDates [j].EsTimestamp;
					IncludeDayInRange (editedDates [j].EsTimestamp, startOfLog, ref rangeStart, ref rangeFinish);
					prevLogDate = editedDates [j].EsTimestamp;
					j++;
				}
				else if (editedDates [j].EsTimestamp == prevLogDate + TAuditGlobal.cDate) {
					IncludeDayInRange (editedDates [j].EsTimestamp, startOfLog, ref rangeStart, ref rangeFinish);
					prevLogDate = editedDates [j].EsTimestamp;
					j++;
				}
				else {
					// j is not advanced here, so the date that broke the run is read again as the
					// first date of a new run.
					AuditAndResetRange (ref rangeFinish, ref rangeStart);
					prevLogDate = int.MinValue;
				}
			}
			// Audits the last run. With no edited dates the range is still empty, so nothing is
			// audited.
			AuditAndResetRange (ref rangeFinish, ref rangeStart);
			// Skipped when no edited date was seen.
			if (firstRecognizedFileDate != startOfLog)
				DoAuditMultidayRange (firstRecognizedFileDate + FLogData.LogStartTime, lastLog + TAuditGlobal.cDate + FLogData.LogStartTime);

			// The handler receives the edited-date list before Free is called on it.
			if (FOnAuditComplete != null)
				FOnAuditComplete (editedDates);
			editedDates.Free ();
		}

		/// <summary>
		/// Full audit of every duty moment. If no moment lies exactly at EndOfTime, a temporary
		/// off-duty moment is inserted there and deleted after both audits. An existing moment at
		/// EndOfTime is left as it is.
		/// </summary>
		internal void DoAuditDriver (string auditDefaultJurisdiction, float auditDefaultSpeedLimit, int EndOfTime)
		{
			ResetAuditor ();
			AuditMode = (int)__Global.TAuditModeRec.Start;
			DefaultJurisdiction = auditDefaultJurisdiction;
			DefaultSpeedLimit = auditDefaultSpeedLimit;
			DutyTimeline.MoveOnOrAfter (EndOfTime);
			bool haveToday;
			haveToday = (DutyTimeline.Timestamp == EndOfTime);
			if (!haveToday) {
				var dutyMoment = new TDutyMoment ();
				dutyMoment.Timestamp = EndOfTime;
				dutyMoment.DutyStatus = (int)TLogDutyStatus.OffDuty;
				DutyTimeline.Insert (dutyMoment);
			}
			DoAuditRange (DutyTimeline.EarliestTimestamp, DutyTimeline.LatestTimestamp);
			DoAuditMultidayRange (DutyTimeline.EarliestTimestamp, DutyTimeline.LatestTimestamp);
			if (!haveToday)
				DutyTimeline.DeleteRange (EndOfTime, EndOfTime);

			if (FOnAuditComplete != null)
				FOnAuditComplete (null);
		}

		private void DoClearDutyMoments (int aFrom, int aTo)
		{
			FLogData.DutyTimeline.DeleteRange (aFrom, aTo);
		}

		private void DoClearJurisdictionMoments (int aFrom, int aTo)
		{
			FLogData.JurisdictionTimeline.DeleteRange (aFrom, aTo);
		}

		private void DoClearLogDistanceMoments (int aFrom, int aTo)
		{
			FLogData.LogDistanceTimeline.DeleteRange (aFrom, aTo);
		}

		private void DoClearOilMoments (int aFrom, int aTo)
		{
			FLogData.OilTimeline.DeleteRange (aFrom, aTo);
		}

		private void DoClearDeferralEventMoments (int aFrom, int aTo)
		{
			FLogData.DeferralTimeline.DeleteRange (aFrom, aTo);
		}

		private void DoClearShiftExtMoments (int aFrom, int aTo)
		{
			FLogData.ShiftExtTimeline.DeleteRange (aFrom, aTo);
		}

		private void DoClearSpeedLimitMoments (int aFrom, int aTo)
		{
			FLogData.SpeedLimitTimeline.DeleteRange (aFrom, aTo);
		}

		/// <summary>
		/// Must run after FJurs is assigned, because the day calculators are built from
		/// Jurisdictions. All three calculator lists are set to own their items.
		/// </summary>
		private void DoCreate (string aJurisFilename)
		{
			Violations = new TViolationList ();
			FViolationGateway = new TViolationGateway ();
			// An FLogData that is already set is kept. Neither constructor assigns one, so a new
			// TLogData is built.
			if (FLogData == null)
				FLogData = new TLogData ();
			FTimestamp = 0;
			FSpanningCalculators = new TSpanningCalculatorList ();
			FSpanningCalculators.OwnsObjects = true;
			FMultidayCalculators = new TMultidayCalculatorList ();
			FMultidayCalculators.OwnsObjects = true;
			DayCalculators = new TDayCalculatorList ();
			DayCalculators.OwnsObjects = true;

			for (var j = 0; j <= Jurisdictions.Count - 1; j++) {
				// A jurisdiction gets no day calculator only when driving per day and on-duty per
				// day both equal cDate × 15 and off-duty per day is 0. Every other jurisdiction
				// gets one.
				if (!((Jurisdictions [j].DrivingPerDay == TAuditGlobal.cDate * 15) && (Jurisdictions [j].OnDutyPerDay == TAuditGlobal.cDate * 15) && (Jurisdictions [j].OffDutyPerDay == 0)))
					DayCalculators.Add (new TDayCalculator (Jurisdictions [j]));
			}
		}

		private DateTime GetMaxTimestamp ()
		{
			return __Global.MaxSystemTimestamp;
		}

		private DateTime GetMidTimestamp ()
		{
			return __Global.MidSystemTimestamp;
		}

		private DateTime GetMinTimestamp ()
		{
			return __Global.MinSystemTimestamp;
		}

		/// <summary>
		/// Decision order: a paired rest now gives false; otherwise an earlier qualified rest gives
		/// true; otherwise an earlier paired rest gives true; in all other cases the result is
		/// false.
		/// </summary>
		private bool ShouldLookForSleeperCombination (bool hasQualified, bool hasPaired, bool onQualified, bool onPaired)
		{
			if (onPaired)
				return false;

			if (hasQualified)
				return true;

			if (hasPaired && (onPaired == false))
				return true;

			return false;
		}

		/// <summary>
		/// Tries one hypothetical split. It adds rest equal to MinFullRestSize minus the earlier
		/// split minus the current rest, rebuilds the rest timelines from just after that rest, and
		/// checks whether the audit point, or the start of its splittable rest, is now classed
		/// Paired or better. Example: 600 − 180 − 60 adds 360 of sleeper. The duty timeline stays
		/// altered from auditTimestamp onward.
		/// </summary>
		private bool AddRestAndCheckForPairing (int auditTimestamp, int priorSplit, int currentRest, int startOfSplittableRest)
		{
			IRestTimelineBuilder builder;

			builder = TRestTimelineBuilderFactory.GetRestTimelineBuilder (FLogData, CurSpanningAudit.Jurisdiction);

			var splitLength = CurSpanningAudit.Jurisdiction.MinFullRestSize - priorSplit - currentRest;
			var nextRestStart = AddRestToTimeline (auditTimestamp, splitLength);
			FLogData.JumpTo = auditTimestamp;
			// The builder starts from the end of the last full-size rest before the audit point,
			// the same starting point GetSplitRestForcastDetails uses.
			FLogData.JumpTo = FLogData.FindEndOfPriorMinRest (CurSpanningAudit.Jurisdiction.MinFullRestSize);
			
			builder.BuildRestTimelines (nextRestStart);
			FLogData.JumpTo = AdjustedAuditTimestamp (auditTimestamp, startOfSplittableRest);
			
			var bResult = (FLogData.SplitRestType >= TLogRestType.Paired);
			builder = null;
			return bResult;
		}

		/// <summary>
		/// int.MinValue means no splittable-rest start was found, so the audit timestamp itself is
		/// used.
		/// </summary>
		private int AdjustedAuditTimestamp (int auditTimestamp, int startOfSplittableRest)
		{
			var auditTimeLine = auditTimestamp;
			if (startOfSplittableRest > int.MinValue)
				auditTimeLine = startOfSplittableRest;
			return auditTimeLine;
		}

		/// <summary>
		/// Passes addDrivingToEnd = false, so DoGetCurrentStatus cuts the timeline 4 cDate after
		/// the point instead of at it. That keeps the rest just appended by AddRestToTimeline.
		/// </summary>
		private TAuditSnapshot AuditAndTakeSnapshot (int auditTimestamp, int aAuditMode)
		{
			return DoGetCurrentStatus (CurSpanningAudit.JurisCode, auditTimestamp, aAuditMode, false);
		}

		/// <summary>
		/// Compares the least-available items of the two snapshots. Example: a baseline of 100
		/// available and a new value of 340 record an availableChange of 240, together with the new
		/// snapshot's limiting rule.
		/// </summary>
		private void AddForcastFromSnapshots (TAuditSnapshot baselineSnapshot, TAuditSnapshot newSnapshot, string name, string dutyStatuses, int targetRestAmount, int restAmount, TObjectList forcasts)
		{
			var availableChange = newSnapshot.GetLeastAvailable ().Available - baselineSnapshot.GetLeastAvailable ().Available;
			forcasts.Add (new TRestForcast (name, targetRestAmount, restAmount, dutyStatuses, baselineSnapshot.GetLeastAvailable ().Available, newSnapshot.GetLeastAvailable ().Available, availableChange, newSnapshot.GetLeastAvailable ().Rule));
		}

		/// <summary>
		/// BackupDutyTimeline and RestoreDutyTimeline bracket every what-if audit in
		/// DoGetCurrentStatus and DoGetForcast.
		/// </summary>
		private void BackupDutyTimeline (TDutyTimeline aBackup)
		{
			aBackup.CopyFrom (DutyTimeline);
		}

		private void RestoreDutyTimeline (TDutyTimeline aBackup)
		{
			DutyTimeline.CopyFrom (aBackup);
		}

		/// <summary>
		/// Same Shared pattern as AuditMultidayEditedRange: the log start, anchor, duty and
		/// jurisdiction timelines are set on, and the rest are set off.
		/// </summary>
		private void SetupTimelinesForMultidayAudit ()
		{
			FLogData.LogStartTimeline.Shared = true;
			FLogData.AnchorTimeline.Shared = true;
			FLogData.DutyTimeline.Shared = true;
			FLogData.JurisdictionTimeline.Shared = true;
			FLogData.OilTimeline.Shared = false;
			FLogData.ShiftExtTimeline.Shared = false;
			FLogData.SpeedLimitTimeline.Shared = false;
			FLogData.LogDistanceTimeline.Shared = false;
		}


		/// <summary>
		/// Only the field changes here. Day calculators are handed the current gateway again before
		/// each run in AuditDaysForEditedRange, while the other calculators receive a gateway only
		/// when they are created.
		/// </summary>
		internal void SetViolationGateway (TViolationGateway Value)
		{
			FViolationGateway = Value;
		}

		private TRecapEvent GetOnRecap ()
		{
			return FViolationGateway.OnRecap;
		}

		private void SetOnRecap (TRecapEvent Value)
		{
			FViolationGateway.OnRecap = Value;
		}

		private TRecapClearRangeEvent GetOnRecapClearRange ()
		{
			return FViolationGateway.OnRecapClearRange;
		}

		private void SetOnRecapClearRange (TRecapClearRangeEvent Value)
		{
			FViolationGateway.OnRecapClearRange = Value;
		}

		private string GetDrivingType ()
		{
			return FLogData.DriverDrivingType;
		}

		private void SetDrivingType (string Value)
		{
			FLogData.DriverDrivingType = Value;
		}

		private bool GetDeferralDayRequired ()
		{
			return FLogData.DeferralDayRequired;
		}

		private void SetDeferralDayRequired (bool Value)
		{
			FLogData.DeferralDayRequired = Value;
		}

		internal void DoAuditPoint (int point)
		{
			DoAuditPoint (point, (int)__Global.TAuditModeRec.Middle, true);
		}

		/// <summary>
		/// Computes the current figures at one point. Multiday progress and the effective-date
		/// jurisdiction moments are cleared, and the spanning calculator is moved through the
		/// Timestamp property. Its driving, on-duty, shift and unbroken-driving figures are copied,
		/// CalculateLogSpeeds runs for that log day, and the multiday calculator is then set to the
		/// point and its totals copied.
		/// </summary>
		internal void DoAuditPoint (int point, int curAuditMode, bool spanningOnly = true)
		{
			// The distance and log-start timelines are Shared only for the duration of this call;
			// both are set off again at the end.
			FLogData.LogDistanceTimeline.Shared = true;
			FLogData.LogStartTimeline.Shared = true;
			FMultidayCalculators.ClearAuditedThrough ();
			ClearEffectiveDateJurisdictionChanges (FLogData.JurisdictionTimeline);
			AuditMode = curAuditMode;
			Timestamp = point;
			FDrivingAvailable = CurSpanningAudit.DrivingAvailable;
			FDrivingUsed = CurSpanningAudit.DrivingUsed;
			FDrivingLimit = CurSpanningAudit.DrivingLimit;
			FOndutyAvailable = CurSpanningAudit.OndutyAvailable;
			FOndutyUsed = CurSpanningAudit.OndutyUsed;
			FOndutyLimit = CurSpanningAudit.OndutyLimit;
			FShiftAvailable = CurSpanningAudit.ShiftAvailable;
			FShiftUsed = CurSpanningAudit.ShiftUsed;
			FShiftLimit = CurSpanningAudit.ShiftLimit;
			FUnbrokenDrivingAvailable = CurSpanningAudit.UnbrokenDrivingAvailable;
			FUnbrokenDrivingUsed = CurSpanningAudit.UnbrokenDrivingUsed;
			FUnbrokenDrivingLimit = CurSpanningAudit.UnbrokenDrivingLimit;
			CalculateLogSpeeds ();
			// The multiday calculator runs in Middle mode here whatever curAuditMode is.
			CurMultidayAudit.AuditMode = (int)__Global.TAuditModeRec.Middle;
			CurMultidayAudit.Timestamp = point;
			FMultidayUsed = CurMultidayAudit.Used;
			FMultidayAvailable = CurMultidayAudit.Available;
			FMultidayLimit = CurMultidayAudit.Limit;
			FLogData.LogDistanceTimeline.Shared = false;
			FLogData.LogStartTimeline.Shared = false;
		}

		/// <summary>
		/// Runs three passes over the same range in this order: spanning calculators, average speed
		/// per log day, then day limits. Each pass first clears its own kind of violation:
		/// Spanning, AvgSpeed and PerDay.
		/// </summary>
		internal virtual void DoAuditRange (int start, int finish)
		{
			AuditMode = (int)__Global.TAuditModeRec.Start;
			AuditSpanningEditedRange (start, finish);
			AuditLogSpeedEditedRange (start, finish);
			AuditDaysForEditedRange (start, finish);
		}

		internal virtual void DoAuditMultidayRange (int start, int finish)
		{
			AuditMode = (int)__Global.TAuditModeRec.Start;
			NewAuditMultidayEditedRange (start, finish);
		}

		/// <summary>
		/// Splits the jurisdiction timeline at rule changes. A moment carrying the entry's name is
		/// added at an entry's effective timestamp when the timeline has no moment there and the
		/// entry in force under the prevailing code has the same name. The call begins by clearing
		/// the moments a previous call added, so repeated calls don't pile moments up.
		/// </summary>
		internal void NoteEffectiveDateJurisdictionChanges (TJurisdictionTimeline aJurisdictionTimeline)
		{
			ClearEffectiveDateJurisdictionChanges (aJurisdictionTimeline);
			for (var j = 0; j <= FJurs.Count - 1; j++) {
				var jurisCode = FJurs [j].Name;
				aJurisdictionTimeline.MoveOnOrBefore (FJurs [j].EffectiveTimestamp);
				if (aJurisdictionTimeline.Timestamp != FJurs [j].EffectiveTimestamp) {
					var jurisdiction = FJurs.FindByNameAndEffectiveDate (aJurisdictionTimeline.JurisCode, FJurs [j].EffectiveTimestamp);
					if (jurisdiction.Name == jurisCode) {
						var aEffectiveTimestamp = FJurs [j].EffectiveTimestamp;
						if (aEffectiveTimestamp > int.MinValue)
							aJurisdictionTimeline.AddMoment (aEffectiveTimestamp, jurisdiction.Name);
					}
				}
			}

			aJurisdictionTimeline.MoveOnOrBefore (DutyTimeline.EarliestTimestamp);
			string oldestJuris;
			int oldestJurisTimestamp;
			oldestJuris = aJurisdictionTimeline.JurisCode;
			oldestJurisTimestamp = aJurisdictionTimeline.Timestamp;
			// When the moment in force at the first duty moment is more than 180 cDate older, its
			// code is repeated at the first duty moment and the older timestamp is recorded.
			// Example: a moment at 0 and a first duty moment at 200 cDate add a moment at 200
			// cDate.
			if (DutyTimeline.EarliestTimestamp - oldestJurisTimestamp > 180 * TAuditGlobal.cDate) {
				aJurisdictionTimeline.AddMoment (DutyTimeline.EarliestTimestamp, oldestJuris);
				FJurisdictionAddedAtBeginningOfDataTimestamp = oldestJurisTimestamp;
			}
		}

		/// <summary>
		/// Widens [start, finish] for the day audits. The finish moves to the start of the next
		/// rest that satisfies FindNextMinRest(cDate), then to the next log start on or after it; a
		/// finish of int.MaxValue is kept. The start moves past the prior such rest, then back to
		/// the log start on or before it.
		/// </summary>
		internal void CalculateAndGetAffectedRangeForDayAudits (int start, int finish, ref int affectedStart, ref int affectedFinish, ref int clearViolStart, ref int clearViolFinish)
		{
			if (finish == int.MaxValue)
				affectedFinish = finish;
			else {
				FLogData.JumpTo = finish;
				FLogData.FindNextMinRest (TAuditGlobal.cDate);
				FLogData.MoveToStartOfCurrentRest ();
				FLogData.LogStartTimeline.MoveOnOrAfter (FLogData.Start);
				affectedFinish = FLogData.LogStartTimeline.Timestamp;
			}

			FLogData.JumpTo = start;
			FLogData.FindPriorMinRest (TAuditGlobal.cDate);
			FLogData.MoveOffRest (1);
			FLogData.LogStartTimeline.MoveOnOrBefore (FLogData.Start);
			affectedStart = FLogData.LogStartTimeline.Timestamp;
			// Keeps affectedStart no greater than affectedFinish.
			if (affectedFinish < affectedStart) {
				var swap = affectedStart;
				affectedStart = affectedFinish;
				affectedFinish = swap;
			}
			// Violation clearing starts earlier than the audit, at the start of the prior rest
			// itself rather than just after it.
			FLogData.JumpTo = start;
			FLogData.FindPriorMinRest (TAuditGlobal.cDate);
			FLogData.MoveToStartOfCurrentRest ();
			clearViolStart = FLogData.Start;
			clearViolFinish = affectedFinish;
		}

		/// <summary>
		/// Spanning pass. The zone is widened out to rests of the largest MinFullRestSize of any
		/// jurisdiction, spanning violations in it are cleared, and the jurisdiction segments that
		/// overlap the zone are walked. Each segment's calculator is stepped forward until it is
		/// audited through the segment end.
		/// </summary>
		internal void AuditSpanningEditedRange (int start, int finish)
		{
			FLogData.JurisdictionTimeline.First ();
			AuditMode = (int)__Global.TAuditModeRec.Start;
			FLogData.Anchor = start;
			FLogData.JumpTo = start;
			FLogData.FindPriorMinRest (FJurs.LargestMinFullRestSize);
			// Moving off the rest backwards and searching again reaches the rest before the one
			// that precedes start, so the zone begins just after that earlier rest. When nothing
			// precedes (Start is int.MinValue), the second search is skipped.
			FLogData.MoveOffRest (-1);
			if (FLogData.Start != int.MinValue)
				FLogData.FindPriorMinRest (FJurs.LargestMinFullRestSize);
			FLogData.MoveOffRest (1);
			FAffectedZoneStart = FLogData.Start;
			// Clearing begins at the start of the rest just before the zone, earlier than the
			// audit itself.
			FLogData.Prior ();
			FLogData.MoveToStartOfCurrentRest ();
			var affectedZoneStartForClearing = FLogData.Start;
			FLogData.Anchor = finish;
			FLogData.JumpTo = finish;
			FLogData.Prior ();
			// The zone finish is the end of the first full-size rest found searching forward from
			// the segment before finish.
			FLogData.FindNextMinRest (FJurs.LargestMinFullRestSize);
			FAffectedZoneFinish = FLogData.Finish;
			FViolationGateway.ClearViolationRange (FLogData.DriverCode, (int)TAuditType.Spanning, affectedZoneStartForClearing, FAffectedZoneFinish, "");
			FLogData.Anchor = FAffectedZoneStart;
			FLogData.JumpTo = FAffectedZoneStart;
			// Every spanning calculator's audited-through mark is reset, and the jurisdiction
			// moments are de-duplicated and split at effective dates before the walk.
			FSpanningCalculators.ClearAuditedThrough ();
			FLogData.JurisdictionTimeline.ClearDuplicates ();
			NoteEffectiveDateJurisdictionChanges (FLogData.JurisdictionTimeline);
			FLogData.JurisdictionTimeline.MoveOnOrBefore (FAffectedZoneStart);
			// Each segment is clipped to the zone. Example: a segment from 50 to 200 in a zone
			// from 100 to 150 is audited from 100 to 150.
			while (FLogData.JurisdictionTimeline.Timestamp < FAffectedZoneFinish) {
				ActivateJurisdiction (FLogData.JurisdictionTimeline.JurisCode, FLogData.JurisdictionTimeline.Timestamp);
				var curPoint = FLogData.JurisdictionTimeline.Timestamp;
				if (curPoint < FAffectedZoneStart) {
					curPoint = FAffectedZoneStart;
				}
				FLogData.JurisdictionTimeline.Next ();
				var tempNextStamp = FLogData.JurisdictionTimeline.Timestamp;
				if (tempNextStamp > FAffectedZoneFinish) {
					tempNextStamp = FAffectedZoneFinish;
				}
				
				// Work the calculator has already audited, for example in an earlier segment of
				// the same jurisdiction, is not repeated.
				if ((CurSpanningAudit.AuditedThrough > int.MinValue) && (CurSpanningAudit.AuditedThrough > curPoint)) {
					curPoint = CurSpanningAudit.AuditedThrough;
				}
				if (curPoint < tempNextStamp) {
					Timestamp = curPoint;
					// Each pass sets FullReauditRangeStart and then Timestamp to one past
					// AuditedThrough. The loop ends only once AuditedThrough reaches
					// tempNextStamp.
					while (CurSpanningAudit.AuditedThrough < tempNextStamp) {
						CurSpanningAudit.FullReauditRangeStart = CurSpanningAudit.AuditedThrough + 1;
						Timestamp = CurSpanningAudit.AuditedThrough + 1;
					}
				}
				FLogData.JurisdictionTimeline.MoveOnOrAfter (tempNextStamp);
				if (curPoint == tempNextStamp)
					tempNextStamp = int.MaxValue;
			}
		}

		/// <summary>
		/// Checks average speed from each log-distance moment in the log days around the edit. The
		/// zone runs from the log start on or before start to one cDate past the log start of
		/// finish. A speeding violation is noted whenever actual speed exceeds the maximum derived
		/// from the speed limits.
		/// </summary>
		internal void AuditLogSpeedEditedRange (int start, int finish)
		{
			AuditMode = (int)__Global.TAuditModeRec.Start;
			FAffectedZoneStart = __Global.GetLogStartForTimestamp (start, FLogData.LogStartTime);
			FAffectedZoneFinish = __Global.GetLogStartForTimestamp (finish, FLogData.LogStartTime) + TAuditGlobal.cDate;
			FViolationGateway.ClearViolationRange (FLogData.DriverCode, (int)TViolationIndicator.AvgSpeed, FAffectedZoneStart, FAffectedZoneFinish, "*");
			// The flags set at the end are a fixed set, not the values that were in place before
			// the call.
			FLogData.LogDistanceTimeline.Shared = true;
			FLogData.AnchorTimeline.Shared = true;
			FLogData.DutyTimeline.Shared = true;
			FLogData.JurisdictionTimeline.Shared = false;
			FLogData.OilTimeline.Shared = false;
			FLogData.ShiftExtTimeline.Shared = false;
			FLogData.SpeedLimitTimeline.Shared = true;
			FLogData.LogStartTimeline.Shared = false;
			FLogData.LogDistanceTimeline.MoveOnOrBefore (FAffectedZoneStart);
			// With no distance moment before the zone, a zero-distance moment is added at the zone
			// start so the walk has a first moment.
			if (FLogData.LogDistanceTimeline.Timestamp == int.MinValue) {
				FLogData.LogDistanceTimeline.AddMoment (FAffectedZoneStart, 0);
				FLogData.LogDistanceTimeline.MoveOnOrBefore (FAffectedZoneStart);
			}
			while (FLogData.LogDistanceTimeline.Timestamp < FAffectedZoneFinish) {
				var tempDistanceMoment = FLogData.LogDistanceTimeline.Timestamp;
				FLogData.JumpTo = FLogData.LogDistanceTimeline.Timestamp;
				CalculateLogSpeeds ();
				if (FLogSpeedActualSpeed > FLogSpeedMaxSpeed)
					FViolationGateway.NoteSpeedingViolation (FLogData.DriverCode, TViolationIndicator.AvgSpeed, FLogSpeedStartTime, FLogSpeedFinishTime, FLogSpeedActualDrivingTime, FLogSpeedShortestPossibleDrivingTime, FLogSpeedActualDistance, FLogSpeedActualSpeed, FLogSpeedMaxDistance, FLogSpeedMaxSpeed, "", "");

				// CalculateLogSpeeds can move the distance timeline, so it is put back on the
				// moment being processed before Next.
				if (FLogData.LogDistanceTimeline.Timestamp != tempDistanceMoment)
					FLogData.LogDistanceTimeline.MoveOnOrBefore (tempDistanceMoment);
				FLogData.LogDistanceTimeline.Next ();
			}
			FLogData.AnchorTimeline.Shared = true;
			FLogData.DutyTimeline.Shared = true;
			FLogData.JurisdictionTimeline.Shared = true;
			FLogData.OilTimeline.Shared = true;
			FLogData.ShiftExtTimeline.Shared = true;
			FLogData.SpeedLimitTimeline.Shared = false;
			FLogData.LogStartTimeline.Shared = false;
			FLogData.LogDistanceTimeline.Shared = false;
		}

		/// <summary>
		/// Multiday pass that walks duty segments. The zone runs from the log start of start to one
		/// cDate past the log start 14 cDate after finish. Multiday resets and violations in the
		/// zone are cleared. For each segment end not yet audited, the jurisdiction's calculator is
		/// run at the next log start and the totals are reported.
		/// </summary>
		internal void AuditMultidayEditedRange (int start, int finish)
		{
			AuditMode = (int)__Global.TAuditModeRec.Start;
			FAffectedZoneStart = __Global.GetLogStartForTimestamp (start, FLogData.LogStartTime);
			FAffectedZoneFinish = __Global.GetLogStartForTimestamp (finish + TAuditGlobal.cDate * 14, FLogData.LogStartTime) + TAuditGlobal.cDate;
			FLogData.DutyTimeline.MoveOnOrBefore (FAffectedZoneStart - TAuditGlobal.cDate * 14);
			FLogData.MultidayResetTimeline.ClearBetween (FAffectedZoneStart, FAffectedZoneFinish);
			FViolationGateway.ClearViolationRange (FLogData.DriverCode, (int)TViolationIndicator.Multiday, FAffectedZoneStart, FAffectedZoneFinish, "*");
			FMultidayCalculators.ClearAuditedThrough ();
			FLogData.LogStartTimeline.Shared = true;
			FLogData.AnchorTimeline.Shared = true;
			FLogData.DutyTimeline.Shared = true;
			FLogData.JurisdictionTimeline.Shared = true;
			FLogData.OilTimeline.Shared = false;
			FLogData.ShiftExtTimeline.Shared = false;
			FLogData.SpeedLimitTimeline.Shared = false;
			FLogData.LogDistanceTimeline.Shared = false;
			FLogData.JumpTo = start;
			FLogData.JurisdictionTimeline.ClearDuplicates ();
			NoteEffectiveDateJurisdictionChanges (FLogData.JurisdictionTimeline);
			ActivateJurisdiction (FLogData.JurisCode, FLogData.Start);
			while (FLogData.Start < FAffectedZoneFinish) {
				var tempJurData = FLogData.Start;
				if (CurMultidayAudit.JurisCode != FLogData.JurisCode)
					ActivateJurisdiction (FLogData.JurisCode, FLogData.Start);

				var tempEnd = FLogData.Finish;
				// An open-ended last segment is audited one cDate before int.MaxValue.
				if (FLogData.Finish == int.MaxValue)
					tempEnd = FLogData.Finish - TAuditGlobal.cDate;
				if (CurMultidayAudit.AuditedThrough < tempEnd) {
					// An end that is not on a log start is rounded up to the next one. Example:
					// with a log start at 0, an end of 0.3 cDate is audited at cDate.
					var tempLogStart = __Global.GetLogStartForTimestamp (tempEnd, FLogData.LogStartTime);
					if (tempLogStart != tempEnd)
						tempLogStart = tempLogStart + TAuditGlobal.cDate;
					CurMultidayAudit.AuditMode = (int)__Global.TAuditModeRec.Start;
					CurMultidayAudit.OnMultidayDetails = FOnMultidayDetails;
					CurMultidayAudit.Timestamp = tempLogStart;
					// Available, used and MultidayHours are passed divided by c1hr, and the day
					// count as MultidayDaysSize / cDate.
					if (FOnMultidayTotals != null)
						FOnMultidayTotals (__Global.TimestampEsToSys (tempLogStart), (float)(((float)(CurMultidayAudit.Available) / (TAuditGlobal.c1hr))), (float)(((float)(CurMultidayAudit.Used) / (TAuditGlobal.c1hr))), (float)(((float)(CurMultidayAudit.Jurisdiction.MultidayHours) / (TAuditGlobal.c1hr))), CurMultidayAudit.Jurisdiction.MultidayDaysSize / TAuditGlobal.cDate, __Global.TimestampEsToSys (CurMultidayAudit.LastResetAt));
				}
				// Calculator work can move FLogData, so the position is restored before Next.
				if (FLogData.Start != tempJurData)
					FLogData.JumpTo = tempJurData;
				FLogData.Next ();
			}
			FLogData.MultidayResetTimeline.NotifyOfDataChanges (FAffectedZoneStart, FAffectedZoneFinish);
			FLogData.AnchorTimeline.Shared = true;
			FLogData.DutyTimeline.Shared = true;
			FLogData.JurisdictionTimeline.Shared = true;
			FLogData.OilTimeline.Shared = true;
			FLogData.ShiftExtTimeline.Shared = true;
			FLogData.SpeedLimitTimeline.Shared = false;
			FLogData.LogDistanceTimeline.Shared = false;
			FLogData.LogStartTimeline.Shared = false;
		}

		/// <summary>
		/// Returns multiday figures at one point through the ref arguments. The limit and the day
		/// count come from the jurisdiction entry found at the start of the point's segment.
		/// Available, used and the last reset come from the calculator run in Start mode at the
		/// point.
		/// </summary>
		internal void AuditMultidayPoint (int aAuditPoint, ref int available, ref int used, ref int limit, ref int days, ref int lastResetAt, ref string juris)
		{
			AuditMode = (int)__Global.TAuditModeRec.Start;
			FLogData.LogStartTimeline.Shared = true;
			FMultidayCalculators.ClearAuditedThrough ();
			FLogData.AnchorTimeline.Shared = true;
			FLogData.DutyTimeline.Shared = true;
			FLogData.JurisdictionTimeline.Shared = true;
			FLogData.OilTimeline.Shared = false;
			FLogData.ShiftExtTimeline.Shared = false;
			FLogData.SpeedLimitTimeline.Shared = false;
			FLogData.LogStartTimeline.Shared = true;
			FLogData.LogDistanceTimeline.Shared = false;
			FLogData.JumpTo = aAuditPoint;
			juris = FLogData.JurisCode;
			// The entry is looked up before NoteEffectiveDateJurisdictionChanges splits the
			// timeline, using the segment start rather than the point itself.
			var jurisdiction = FJurs.FindByNameAndEffectiveDate (juris, FLogData.Start);
			FLogData.JurisdictionTimeline.ClearDuplicates ();
			NoteEffectiveDateJurisdictionChanges (FLogData.JurisdictionTimeline);
			ActivateJurisdiction (FLogData.JurisCode, aAuditPoint);
			CurMultidayAudit.AuditMode = (int)__Global.TAuditModeRec.Start;
			CurMultidayAudit.Timestamp = aAuditPoint;
			available = CurMultidayAudit.Available;
			used = CurMultidayAudit.Used;
			limit = jurisdiction.MultidayHours;
			days = jurisdiction.MultidayDaysSize / TAuditGlobal.cDate;
			lastResetAt = CurMultidayAudit.LastResetAt;
			if (FOnMultidayTotals != null)
				FOnMultidayTotals (__Global.TimestampEsToSys (aAuditPoint), (float)(((float)(CurMultidayAudit.Available) / (TAuditGlobal.c1hr))), (float)(((float)(CurMultidayAudit.Used) / (TAuditGlobal.c1hr))), (float)(((float)(jurisdiction.MultidayHours) / (TAuditGlobal.c1hr))), jurisdiction.MultidayDaysSize / TAuditGlobal.cDate, __Global.TimestampEsToSys (CurMultidayAudit.LastResetAt));
			FLogData.AnchorTimeline.Shared = true;
			FLogData.DutyTimeline.Shared = true;
			FLogData.JurisdictionTimeline.Shared = true;
			FLogData.OilTimeline.Shared = true;
			FLogData.ShiftExtTimeline.Shared = true;
			FLogData.SpeedLimitTimeline.Shared = false;
			FLogData.LogDistanceTimeline.Shared = false;
			FLogData.LogStartTimeline.Shared = false;
		}

		/// <summary>
		/// Multiday pass used by DoAuditMultidayRange; its zone is the same as in
		/// AuditMultidayEditedRange. It clears multiday violations and recaps over the zone and
		/// anchors both ends. It then creates a fresh calculator set for the zone, passing the
		/// details handler, audits it and synchronizes restart changes. FMultidayCalculators is not
		/// touched.
		/// </summary>
		internal void NewAuditMultidayEditedRange (int start, int finish)
		{
			AuditMode = (int)__Global.TAuditModeRec.Start;
			FAffectedZoneStart = __Global.GetLogStartForTimestamp (start, FLogData.LogStartTime);
			FAffectedZoneFinish = __Global.GetLogStartForTimestamp (finish + 14 * TAuditGlobal.cDate, FLogData.LogStartTime) + TAuditGlobal.cDate;
			FLogData.DutyTimeline.MoveOnOrBefore (FAffectedZoneStart - 14 * TAuditGlobal.cDate);
			FViolationGateway.ClearViolationRange (FLogData.DriverCode, (int)TViolationIndicator.Multiday, FAffectedZoneStart, FAffectedZoneFinish, "*");
			FViolationGateway.RecapClearRange (FLogData.DriverCode, __Global.TimestampEsToSys (FAffectedZoneStart), __Global.TimestampEsToSys (FAffectedZoneFinish));
			FLogData.AnchorTimeline.QuickInsert (FAffectedZoneStart);
			FLogData.AnchorTimeline.QuickInsert (FAffectedZoneFinish);
			SetupTimelinesForMultidayAudit ();
			var multidayCalculators = TMultidayCalculatorList.MetaClass.Instance.CreateMultidayCalculatorsForTimeRange (FAffectedZoneStart, FAffectedZoneFinish, FLogData, FJurs, FViolationGateway, FOnMultidayDetails);
			multidayCalculators.Audit (FAffectedZoneStart, FAffectedZoneFinish);
			multidayCalculators.SynchRestartChanges ();
		}

		/// <summary>
		/// Replaces everything from auditTimestamp onward with a what-if tail: sleeper for
		/// restLength (left out when it is 0), driving from the end of that rest, and off-duty one
		/// cDate later. Example: T = 1000 with a rest of 600 gives sleeper at 1000, driving at 1600
		/// and off-duty at 1600 + cDate, and returns 1601. Callers audit at 1600.
		/// </summary>
		internal int AddRestToTimeline (int auditTimestamp, int restLength)
		{
			FLogData.DutyTimeline.DeleteRange (auditTimestamp, int.MaxValue);
			if (restLength > 0)
				FLogData.DutyTimeline.AddMoment (auditTimestamp, (int)TLogDutyStatus.Sleeper, false);
			FLogData.DutyTimeline.AddMoment (auditTimestamp + restLength, (int)TLogDutyStatus.Driving, false);
			FLogData.DutyTimeline.AddMoment (auditTimestamp + restLength + TAuditGlobal.cDate, (int)TLogDutyStatus.OffDuty, false);
			return auditTimestamp + restLength + 1;
		}

		/// <summary>
		/// Works out how much more rest would complete a split-rest pairing at auditTimestamp. The
		/// timeline is cut at the point and the rest classifications are rebuilt from the end of
		/// the last full-size rest. Rests since then are scanned backward for the largest and the
		/// most recent qualified or paired rest. If ShouldLookForSleeperCombination agrees, pairing
		/// is tried with the largest, then with the most recent, then with the largest reduced by
		/// 60 at each try.
		/// </summary>
		internal TSplitRestForcast GetSplitRestForcastDetails (string auditDefaultJurisdiction, int auditTimestamp)
		{
			TSplitRestForcast detailsResult;
			IRestTimelineBuilder restTimelineBuilder;
			int logStart;
			bool haveQualified, haveWalkthrough;
			bool onQualified, onWalkthrough;
			int walkthroughStart, mostRecent;
			int availSplits;
			int currentSplitRest;
			string pairedVia = null;

			detailsResult = new TSplitRestForcast ();
			FLogData.DefaultJurisdiction = auditDefaultJurisdiction;
			ActivateJurisdiction (FLogData.JurisdictionTimeline.JurisCode, auditTimestamp);
			CurSpanningAudit.AuditMode = (int)__Global.TAuditModeRec.Start;
			var doesSplittableRestOnlyIncludeOffDuty = CurSpanningAudit.Jurisdiction.SplitableOffDuty;
			int auditStartTime;
			var minSplitRestSize = CurSpanningAudit.Jurisdiction.MinFullRestSize;
			FLogData.JumpTo = auditTimestamp;
			auditStartTime = FLogData.FindBeginningOfSplittableRest (doesSplittableRestOnlyIncludeOffDuty);
			// A rest length of 0 adds no sleeper, so driving starts right at the point and only
			// existing rest counts.
			AddRestToTimeline (auditTimestamp, 0);
			FLogData.JumpTo = auditTimestamp;
			FLogData.JumpTo = FLogData.FindEndOfPriorMinRest (minSplitRestSize);
			restTimelineBuilder = TRestTimelineBuilderFactory.GetRestTimelineBuilder (FLogData, CurSpanningAudit.Jurisdiction);
			restTimelineBuilder.BuildRestTimelines (auditTimestamp);

			haveQualified = false;
			haveWalkthrough = false;
			logStart = FLogData.Start;
			FLogData.JumpTo = AdjustedAuditTimestamp (auditTimestamp, auditStartTime);
			onQualified = (FLogData.SplitRestType == TLogRestType.Shorter) || (FLogData.SplitRestType == TLogRestType.Qualified);
			onWalkthrough = (FLogData.SplitRestType >= TLogRestType.Paired);

			currentSplitRest = 0;
			if (FLogData.IsSplittableRest (doesSplittableRestOnlyIncludeOffDuty))
				currentSplitRest = FLogData.FindLengthOfSplittableRest (auditTimestamp, doesSplittableRestOnlyIncludeOffDuty);

			mostRecent = 0;
			walkthroughStart = 0;
			FLogData.MoveOffRest (-1);
			// The backward scan stops at logStart, the position reached after jumping to the end
			// of the prior full-size rest.
			while (FLogData.Start > logStart) {
				if ((FLogData.SplitRestType == TLogRestType.Shorter) || (FLogData.SplitRestType == TLogRestType.Qualified)) {
					haveQualified = true;
					// walkthroughStart ends up as the longest qualified or paired rest. mostRecent
					// ends up as the first one met walking back, which is the latest.
					if (walkthroughStart < FLogData.Length)
						walkthroughStart = FLogData.Length;
					if (mostRecent == 0)
						mostRecent = FLogData.Length;
				}
				if (FLogData.SplitRestType >= TLogRestType.Paired) {
					haveWalkthrough = true;
					if (walkthroughStart < FLogData.Length)
						walkthroughStart = FLogData.Length;
					if (mostRecent == 0)
						mostRecent = FLogData.Length;
				}
				FLogData.Prior ();
			}

			var mightLookForSleeperCombo = (ShouldLookForSleeperCombination (haveQualified, haveWalkthrough, onQualified, onWalkthrough));
			var pairingFound = false;
			if (mightLookForSleeperCombo) {
				availSplits = walkthroughStart;
				pairingFound = AddRestAndCheckForPairing (auditTimestamp, availSplits, currentSplitRest, auditStartTime);
				pairedVia = "Largest";
				if (!pairingFound) {
					availSplits = mostRecent;
					pairingFound = AddRestAndCheckForPairing (auditTimestamp, availSplits, currentSplitRest, auditStartTime);
					pairedVia = "MostRecent";
				}
				if (!pairingFound) {
					availSplits = walkthroughStart;
					// Example: a walkthroughStart of 150 tries 150, 90 and 30. After 30 fails,
					// availSplits is −30, the loop stops and the result is NotPaired.
					while (!pairingFound && (availSplits > 0)) {
						pairingFound = AddRestAndCheckForPairing (auditTimestamp, availSplits, currentSplitRest, auditStartTime);
						if (!pairingFound)
							availSplits -= 60;
					}
					if (pairingFound)
						pairedVia = "WalkThru";
					else
						pairedVia = "NotPaired";
				}
				// Example: 600 − 120 − 60 gives RestNeeded 420. After a failed walk-through,
				// availSplits is 0 or negative, which raises RestNeeded; −30 gives 600 + 30 − 60 =
				// 570.
				detailsResult.RestNeeded = minSplitRestSize - availSplits - currentSplitRest;
			}
			else
				detailsResult.RestNeeded = minSplitRestSize;
			detailsResult.OnQualifiedSplitRest = onQualified;
			detailsResult.OnPairedSplitRest = onWalkthrough;
			detailsResult.HasQualifiedSplitRest = haveQualified;
			detailsResult.HasPairedSplitRest = haveWalkthrough;
			detailsResult.LookForSleeperSplit = mightLookForSleeperCombo;
			detailsResult.MadePair = pairingFound;
			detailsResult.PairedVia = pairedVia;
			var ReturnThis = detailsResult;

			restTimelineBuilder = null;
			return ReturnThis;
		}

		/// <summary>
		/// Snapshot for a driver with no duty moments. There is one item per limit the jurisdiction
		/// has, each built from that limit alone and ending at auditTimestamp plus the limit, and
		/// all three rest flags are true. Driving and multiday items need a positive limit. Shift,
		/// unbroken-driving, on-duty and local-log shift items are skipped when their limit equals
		/// cDate × 15.
		/// </summary>
		internal TAuditSnapshot CreateDefaultSnapshot (TJurisdiction auditJurisdiction, int auditTimestamp)
		{
			TAuditSnapshot createSnap;
			TAuditSnapshotItem aSnap;
			var indicatesThereIsAnotherResetAvailable = true;
			var hadContinuousRestTotalingThisMuchTime = true;
			var hadContinuousRestTotalingThisMuchTimeWhenLastReset = true;

			createSnap = new TAuditSnapshot ();

			if (auditJurisdiction.MaxDrivingSize > 0) {
				aSnap = new TAuditSnapshotItem (TViolationIndicator.Driving, auditTimestamp + auditJurisdiction.MaxDrivingSize, auditJurisdiction.Name, "", auditJurisdiction.MaxDrivingSize, 0, auditJurisdiction.MaxDrivingSize, (int)TLogDutyStatus.OnDuty, indicatesThereIsAnotherResetAvailable, hadContinuousRestTotalingThisMuchTime, hadContinuousRestTotalingThisMuchTimeWhenLastReset, auditTimestamp, auditTimestamp
				);
				createSnap.Add (aSnap);

			}

			if (auditJurisdiction.MaxShiftSize != TAuditGlobal.cDate * 15) {
				aSnap = new TAuditSnapshotItem (TViolationIndicator.Shift, auditTimestamp + auditJurisdiction.MaxShiftSize, auditJurisdiction.Name, "", auditJurisdiction.MaxShiftSize, 0, auditJurisdiction.MaxShiftSize, (int)TLogDutyStatus.OnDuty, indicatesThereIsAnotherResetAvailable, hadContinuousRestTotalingThisMuchTime, hadContinuousRestTotalingThisMuchTimeWhenLastReset, auditTimestamp, auditTimestamp
				);
				createSnap.Add (aSnap);
			}

			if (auditJurisdiction.MaxUnbrokenDrivingSize != TAuditGlobal.cDate * 15) {
				aSnap = new TAuditSnapshotItem (TViolationIndicator.RestBreak, auditTimestamp + auditJurisdiction.MaxUnbrokenDrivingSize, auditJurisdiction.Name, "", auditJurisdiction.MaxUnbrokenDrivingSize, 0, auditJurisdiction.MaxUnbrokenDrivingSize, (int)TLogDutyStatus.OnDuty, indicatesThereIsAnotherResetAvailable, hadContinuousRestTotalingThisMuchTime, hadContinuousRestTotalingThisMuchTimeWhenLastReset, auditTimestamp, auditTimestamp
				);
				createSnap.Add (aSnap);
			}

			if (auditJurisdiction.MaxOnDutySize != TAuditGlobal.cDate * 15) {
				aSnap = new TAuditSnapshotItem (TViolationIndicator.OnDuty, auditTimestamp + auditJurisdiction.MaxOnDutySize, auditJurisdiction.Name, "", auditJurisdiction.MaxOnDutySize, 0, auditJurisdiction.MaxOnDutySize, (int)TLogDutyStatus.OnDuty, indicatesThereIsAnotherResetAvailable, hadContinuousRestTotalingThisMuchTime, hadContinuousRestTotalingThisMuchTimeWhenLastReset, auditTimestamp, auditTimestamp
				);
				createSnap.Add (aSnap);
			}

			if (auditJurisdiction.MultidayHours > 0) {
				aSnap = new TAuditSnapshotItem (TViolationIndicator.Multiday, auditTimestamp + auditJurisdiction.MultidayHours, auditJurisdiction.Name, "", auditJurisdiction.MultidayHours, 0, auditJurisdiction.MultidayHours, (int)TLogDutyStatus.OnDuty, indicatesThereIsAnotherResetAvailable, hadContinuousRestTotalingThisMuchTime, hadContinuousRestTotalingThisMuchTimeWhenLastReset, auditTimestamp, auditTimestamp
				);
				createSnap.Add (aSnap);
			}

			if (auditJurisdiction.LocalLogMaxShiftHours != TAuditGlobal.cDate * 15) {

				aSnap = new TAuditSnapshotItem (TViolationIndicator.LocalLogShift, auditTimestamp + auditJurisdiction.LocalLogMaxShiftHours, auditJurisdiction.Name, "", auditJurisdiction.LocalLogMaxShiftHours, 0, auditJurisdiction.LocalLogMaxShiftHours, (int)TLogDutyStatus.OnDuty, indicatesThereIsAnotherResetAvailable, hadContinuousRestTotalingThisMuchTime, hadContinuousRestTotalingThisMuchTimeWhenLastReset, auditTimestamp, auditTimestamp
				);
				createSnap.Add (aSnap);
			}

			return createSnap;
		}

		/// <summary>
		/// What-if status at auditTimestamp. The real duty timeline is backed up and violations are
		/// redirected into Violations. The timeline is cut at endOfInteresting and hypothetical
		/// driving is appended from there. Only that point is audited, and each violation the
		/// hypothetical driving triggers becomes a snapshot item. Handlers and the timeline are
		/// restored at the end. An empty duty timeline returns the default snapshot before any of
		/// this happens.
		/// </summary>
		internal TAuditSnapshot DoGetCurrentStatus (string auditDefaultJurisdiction, int auditTimestamp, int mode, bool addDrivingToEnd = true)
		{
			TViolationFoundEvent OnViolationFoundBackup;
			TMultiDayDetailsEvent OnMultidayDetailsBackup;
			TAuditSnapshot createSnap;
			DateTime detailsStart;
			TDutyMoment dutyMoment;
			int j;
			TDutyMoment dutyMoment2;
			TAuditSnapshotItem aSnap;
			int violateBy, violateLimit, avail;
			TDutyTimeline DutyTimelineBackup;

			int logStart;
			int lastDutyStatusStarted;
			int lastRestStarted;
			int ageOfRest = 0;
			bool indicatesThereIsAnotherResetAvailable, hadContinuousRestTotalingThisMuchTime, hadContinuousRestTotalingThisMuchTimeWhenLastReset;

			var candidateJurisdiction = Jurisdictions.FindByNameAndEffectiveDate (auditDefaultJurisdiction, auditTimestamp);
			createSnap = CreateDefaultSnapshot (candidateJurisdiction, auditTimestamp);
			if (DutyTimeline.Count () == 0) {
				createSnap.DebugMessage = "No duty moments";
				return createSnap;
			}
			// The default snapshot is replaced here, so only items found by the audit are
			// returned.
			createSnap = new TAuditSnapshot ();
			DutyTimelineBackup = new TDutyTimeline ();
			BackupDutyTimeline (DutyTimelineBackup);
			ResetAuditor ();
			AuditMode = mode;
			DefaultJurisdiction = auditDefaultJurisdiction;
			OnMultidayDetailsBackup = this.OnMultidayDetails;
			OnMultidayDetails = null;
			OnViolationFoundBackup = FViolationGateway.OnViolationFound;
			OnViolationFound = new TViolationFoundEvent (ViolationFound);
			Violations.Clear ();
			detailsStart = __Global.TimestampEsToSys (auditTimestamp);
			TheEndOfTime = detailsStart;
			FLogData.JumpTo = auditTimestamp;
			lastDutyStatusStarted = FLogData.DutyStatus;
			logStart = FLogData.Start;
			// Walks back over segments that have the point's status. logStart ends as the finish
			// of the last segment with a different status, which is the start of the current run.
			// Example: off-duty following driving that ended at 500 gives a logStart of 500.
			while ((FLogData.DutyStatus == lastDutyStatusStarted) && (FLogData.Start > int.MinValue)) {
				FLogData.Prior ();
				logStart = FLogData.Finish;
			}
			lastRestStarted = int.MinValue;
			// At an off-duty, on-duty or sleeper point, the current rest's start and age are
			// measured. At a driving point, ageOfRest stays 0 and lastRestStarted stays
			// int.MinValue.
			if ((lastDutyStatusStarted == (int)TLogDutyStatus.OffDuty) || (lastDutyStatusStarted == (int)TLogDutyStatus.OnDuty) || (lastDutyStatusStarted == (int)TLogDutyStatus.Sleeper)) {
				FLogData.JumpTo = auditTimestamp;
				FLogData.MoveToStartOfCurrentRest ();
				lastRestStarted = FLogData.Start;
				ageOfRest = auditTimestamp - lastRestStarted;
			}
			var endOfInteresting = auditTimestamp;
			if (!addDrivingToEnd)
				endOfInteresting = auditTimestamp + 4 * TAuditGlobal.cDate;
			// Everything from endOfInteresting onward is dropped. With addDrivingToEnd false, the
			// cut is 4 cDate later, so real moments up to that time are kept.
			DutyTimeline.DeleteRange (endOfInteresting, int.MaxValue);
			// Only when moments remain after the cut are driving at the cut, on-duty 57600 later
			// and off-duty at auditTimestamp + 2 cDate inserted.
			if (DutyTimeline.Count () > 0) {
				dutyMoment = new TDutyMoment ();
				dutyMoment.Timestamp = endOfInteresting;
				dutyMoment.DutyStatus = (int)TLogDutyStatus.Driving;
				DutyTimeline.Insert (dutyMoment);

				dutyMoment = new TDutyMoment ();
				dutyMoment.Timestamp = endOfInteresting + 57600;
				dutyMoment.DutyStatus = (int)TLogDutyStatus.OnDuty;
				DutyTimeline.Insert (dutyMoment);

				dutyMoment2 = new TDutyMoment ();
				dutyMoment2.Timestamp = auditTimestamp + 2 * TAuditGlobal.cDate;
				dutyMoment2.DutyStatus = (int)TLogDutyStatus.OffDuty;
				DutyTimeline.Insert (dutyMoment2);
			}
			// Auditing the single point lets each pass widen it to the surrounding rests.
			DoAuditRange (auditTimestamp, auditTimestamp);

			// Each flag compares ageOfRest with one size. Example: an age of 700 with MinBreakSize
			// 30, MinFullRestSize 600 and a larger MultidayResetSize sets only the first two
			// flags.
			indicatesThereIsAnotherResetAvailable = (ageOfRest >= candidateJurisdiction.MinBreakSize);
			hadContinuousRestTotalingThisMuchTime = (ageOfRest >= candidateJurisdiction.MinFullRestSize);
			hadContinuousRestTotalingThisMuchTimeWhenLastReset = (ageOfRest >= candidateJurisdiction.MultidayResetSize);

			// Each violation becomes an item with violateBy = violation start − auditTimestamp and
			// avail = limit − violateBy. Example: a violation starting 300 after the point with a
			// limit of 600 gives avail 300. AddIfNewest decides which item is kept.
			for (j = 0; j <= Violations.Count - 1; j++) {
				violateBy = Violations [j].StartTime - auditTimestamp;
				violateLimit = Violations [j].LimitSize;
				avail = violateLimit - violateBy;
				aSnap = new TAuditSnapshotItem (Violations [j].Rule, Violations [j].StartTime, CurSpanningAudit.JurisCode, "", violateBy, avail, violateLimit, lastDutyStatusStarted, indicatesThereIsAnotherResetAvailable, hadContinuousRestTotalingThisMuchTime, hadContinuousRestTotalingThisMuchTimeWhenLastReset, logStart, lastRestStarted);
				createSnap.AddIfNewest (aSnap);
			}
			// A multiday item is added unless the limit copied by the last DoAuditPoint equals
			// cDate × 15.
			if (RawMultidayLimit != TAuditGlobal.cDate * 15) {
				CurMultidayAudit.AuditMode = (int)__Global.TAuditModeRec.Middle;
				CurMultidayAudit.Timestamp = auditTimestamp;
				aSnap = new TAuditSnapshotItem (TViolationIndicator.Multiday, auditTimestamp, CurSpanningAudit.JurisCode, "multiday", CurMultidayAudit.Available, CurMultidayAudit.Used, CurMultidayAudit.Limit, lastDutyStatusStarted, indicatesThereIsAnotherResetAvailable, hadContinuousRestTotalingThisMuchTime, hadContinuousRestTotalingThisMuchTimeWhenLastReset, logStart, lastRestStarted);
				createSnap.Add (aSnap);
			}
			OnViolationFound = OnViolationFoundBackup;
			OnMultidayDetails = OnMultidayDetailsBackup;
			createSnap.DebugMessage = "Normal audit";
			RestoreDutyTimeline (DutyTimelineBackup);
			return createSnap;
		}

		/// <summary>
		/// Forecasts how much each kind of rest taken from auditTimestamp would raise the least
		/// available time. For each scenario, the timeline tail is rewritten with the rest still
		/// needed, the point where driving resumes is audited, and the result is compared with a
		/// baseline in which rest stops now. The duty timeline is restored before returning.
		/// </summary>
		internal TForcast DoGetForcast (string auditDefaultJurisdiction, int auditTimestamp)
		{
			TDutyTimeline startDutyTimeline;
			TForcast forcastList;
			int daySize, shiftSize, cycleSize, oneSize, endOfTheDay;
			int shortestSplitableRest, longestSplitableRest;
			TAuditSnapshot startOfRestSnap, splitRestSnap, primarySplitRestSnap, fullRestSnap, endOfDaySnap, multidayResetSnap;
			TSplitRestForcast splitRestForcastDetails;
			startDutyTimeline = new TDutyTimeline ();
			BackupDutyTimeline (startDutyTimeline);
			forcastList = new TForcast ();
			primarySplitRestSnap = null;
			splitRestSnap = null;
			fullRestSnap = null;
			endOfDaySnap = null;
			multidayResetSnap = null;
			splitRestForcastDetails = null;
			FLogData.DefaultJurisdiction = auditDefaultJurisdiction;
			ActivateJurisdiction (FLogData.JurisdictionTimeline.JurisCode, auditTimestamp);
			CurSpanningAudit.AuditMode = (int)__Global.TAuditModeRec.Middle;
			shiftSize = CurSpanningAudit.Jurisdiction.MinFullRestSize;
			oneSize = CurSpanningAudit.Jurisdiction.MinSplitRestSize;
			cycleSize = CurSpanningAudit.Jurisdiction.MultidayResetSize;
			daySize = CurSpanningAudit.Jurisdiction.MinPrimarySplitRestSize;
			endOfTheDay = __Global.GetLogStartForTimestamp (auditTimestamp, FLogData.LogStartTime) + TAuditGlobal.cDate;
			FLogData.JumpTo = auditTimestamp;
			longestSplitableRest = FLogData.FindLengthOfSplittableRest (auditTimestamp, CurSpanningAudit.Jurisdiction.SplitableOffDuty);
			shortestSplitableRest = FLogData.FindLengthOfRest (auditTimestamp);
			// Baseline: rest stops now. Its snapshot, taken in Middle mode, becomes
			// CurrentSnapshot.
			AddRestToTimeline (auditTimestamp, 0);
			startOfRestSnap = AuditAndTakeSnapshot (auditTimestamp, (int)__Global.TAuditModeRec.Middle);
			forcastList.CurrentSnapshot = startOfRestSnap;
			// The timeline is restored first so that GetSplitRestForcastDetails sees the real
			// history. A RestNeeded strictly between 0 and MinFullRestSize is tried as it stands;
			// otherwise MinSplitRestSize minus the longest splittable rest is tried.
			if (oneSize > 0) {
				RestoreDutyTimeline (startDutyTimeline);
				splitRestForcastDetails = GetSplitRestForcastDetails (auditDefaultJurisdiction, auditTimestamp);
				int nextRestStart;
				if ((splitRestForcastDetails.RestNeeded > 0) && (splitRestForcastDetails.RestNeeded < shiftSize)) {
					nextRestStart = AddRestToTimeline (auditTimestamp, splitRestForcastDetails.RestNeeded);
					splitRestSnap = AuditAndTakeSnapshot (nextRestStart - 1, (int)__Global.TAuditModeRec.Start);
					AddForcastFromSnapshots (startOfRestSnap, splitRestSnap, "SplitRest", "2", oneSize, splitRestForcastDetails.RestNeeded, forcastList.RestForcasts);
				}
				else {
					nextRestStart = AddRestToTimeline (auditTimestamp, oneSize - longestSplitableRest);
					splitRestSnap = AuditAndTakeSnapshot (nextRestStart - 1, (int)__Global.TAuditModeRec.Start);
					AddForcastFromSnapshots (startOfRestSnap, splitRestSnap, "SplitRest", "2", oneSize, oneSize - longestSplitableRest, forcastList.RestForcasts);
				}
			}
			if (daySize > 0) {
				// Each scenario overwrites the tail from auditTimestamp onward, so scenarios don't
				// stack. Example: a daySize of 480 with a shortest splittable rest of 120 adds
				// 360.
				var nextRestStart = AddRestToTimeline (auditTimestamp, daySize - shortestSplitableRest);
				primarySplitRestSnap = AuditAndTakeSnapshot (nextRestStart - 1, (int)__Global.TAuditModeRec.Start);
				AddForcastFromSnapshots (startOfRestSnap, primarySplitRestSnap, "PrimarySplitRest", "2", daySize, daySize - shortestSplitableRest, forcastList.RestForcasts);
			}
			int fullRestStart = AddRestToTimeline (auditTimestamp, shiftSize - shortestSplitableRest);
			fullRestSnap = AuditAndTakeSnapshot (fullRestStart - 1, (int)__Global.TAuditModeRec.Start);
			AddForcastFromSnapshots (startOfRestSnap, fullRestSnap, "FullRest", "12", shiftSize, shiftSize - shortestSplitableRest, forcastList.RestForcasts);

			// Rests until one past the log-day end. Example: a point at 1000 with the day ending
			// at 1500 adds 501 and audits at 1501.
			var endOfDayRestStart = AddRestToTimeline (auditTimestamp, endOfTheDay - auditTimestamp + 1);
			endOfDaySnap = AuditAndTakeSnapshot (endOfDayRestStart - 1, (int)__Global.TAuditModeRec.Start);
			AddForcastFromSnapshots (startOfRestSnap, endOfDaySnap, "EndOfDay", "12", 0, endOfTheDay - auditTimestamp, forcastList.RestForcasts);
			if (cycleSize > 0) {
				var restartStart = AddRestToTimeline (auditTimestamp, cycleSize - shortestSplitableRest);
				multidayResetSnap = AuditAndTakeSnapshot (restartStart - 1, (int)__Global.TAuditModeRec.Start);
				AddForcastFromSnapshots (startOfRestSnap, multidayResetSnap, "MultidayReset", "12", cycleSize, cycleSize - shortestSplitableRest, forcastList.RestForcasts);
			}
			// The scenario snapshots and the split details are freed. startOfRestSnap is not freed
			// because it is returned as CurrentSnapshot.
			object freeThis;
			if (multidayResetSnap != null) {
				freeThis = multidayResetSnap;
				__Global.FreeAndNil (ref freeThis);
			}

			if (endOfDaySnap != null) {
				freeThis = endOfDaySnap;
				__Global.FreeAndNil (ref freeThis);
			}

			if (fullRestSnap != null) {
				freeThis = fullRestSnap;
				__Global.FreeAndNil (ref freeThis);
			}

			if (primarySplitRestSnap != null) {
				freeThis = primarySplitRestSnap;
				__Global.FreeAndNil (ref freeThis);
			}

			if (splitRestSnap != null) {
				freeThis = splitRestSnap;
				__Global.FreeAndNil (ref freeThis);
			}

			if (splitRestForcastDetails != null) {
				freeThis = splitRestForcastDetails;
				__Global.FreeAndNil (ref freeThis);
			}

			RestoreDutyTimeline (startDutyTimeline);
			return forcastList;
		}

		/// <summary>
		/// Same flow as the full DoAuditDriver, but ViolationFound collects the violations into
		/// Violations and the caller's handler is restored afterwards. The list returned is the
		/// internal one, which later calls clear and refill.
		/// </summary>
		internal TViolationList DoGetViolations (string auditDefaultJurisdiction, float auditDefaultSpeedLimit, int EndOfTime)
		{
			ResetAuditor ();
			AuditMode = (int)__Global.TAuditModeRec.Start;
			DefaultJurisdiction = auditDefaultJurisdiction;
			DefaultSpeedLimit = auditDefaultSpeedLimit;
			TViolationFoundEvent OnViolationFoundBackup = FViolationGateway.OnViolationFound;
			OnViolationFound = new TViolationFoundEvent (ViolationFound);
			TMultiDayDetailsEvent multiDayDetailsBackup = FOnMultidayDetails;
			Violations.Clear ();
			DutyTimeline.MoveOnOrAfter (EndOfTime);
			bool haveToday;
			haveToday = (DutyTimeline.Timestamp == EndOfTime);
			if (!haveToday) {
				var dutyMoment = new TDutyMoment ();
				dutyMoment.Timestamp = EndOfTime;
				dutyMoment.DutyStatus = (int)TLogDutyStatus.OffDuty;
				DutyTimeline.Insert (dutyMoment);
			}
			DoAuditRange (DutyTimeline.EarliestTimestamp, DutyTimeline.LatestTimestamp);
			DoAuditMultidayRange (DutyTimeline.EarliestTimestamp, DutyTimeline.LatestTimestamp);
			OnViolationFound = OnViolationFoundBackup;
			if (!haveToday)
				DutyTimeline.DeleteRange (EndOfTime, EndOfTime);

			return Violations;
		} 
	}
		#region public

	public partial class Auditor : IDisposable {
		/// <summary>
		/// Sets the timestamp zero point before anything is encoded and marks that no extra
		/// jurisdiction moment is recorded. Jurisdictions are loaded before DoCreate, which builds
		/// the day calculators from them.
		/// </summary>
		public Auditor () : base() {
			__Global.SetZeroTimestamp (1980, 1, 1, 0, 0, 0);
			FJurisdictionAddedAtBeginningOfDataTimestamp = int.MinValue;
			FJurs = new TJurisdictions ();
			DoCreate ("");
		}

		public Auditor (string aJurisFilename) : base()
		{
			// Loads the jurisdictions from aJurisFilename before DoCreate uses them.
			FJurs = new TJurisdictions (aJurisFilename);
			DoCreate (aJurisFilename);
		}

		public void AddDutyMoment (DateTime aTimestamp, int aDutyStatus, bool aHasSomeDriving)
		{
			DoAddDutyMoment (__Global.TimestampSysToEs (aTimestamp), aDutyStatus, aHasSomeDriving);
		}

		public void AddDutyMoment (DateTime aTimestamp, int aDutyStatus)
		{
			int aTimeToAdd;

			aTimeToAdd = __Global.TimestampSysToEs (aTimestamp);
			// Moments at or past a fixed cutoff timestamp are dropped without notice. The
			// three-argument overload has no such check.
			if (aTimeToAdd < __Global.EncodeEsTimestamp (2048, 1, 19, 0, 0, 0))
				DoAddDutyMoment (__Global.TimestampSysToEs (aTimestamp), aDutyStatus, false);
		}

		public void AddDutyGrid (DateTime logDate, string gridString)
		{
			DoAddDutyGrid (__Global.TimestampSysToEs (logDate), gridString);
		}

		public void AddJurisdictionMoment (DateTime aTimestamp, string aJurisCode)
		{
			DoAddJurisdictionMoment (__Global.TimestampSysToEs (aTimestamp), aJurisCode);
		}

		public void AddSpeedLimitMoment (DateTime aTimestamp, float aSpeedLimit)
		{
			DoAddSpeedLimitMoment (__Global.TimestampSysToEs (aTimestamp), aSpeedLimit);
		}

		public void AddLogDistanceMoment (DateTime aTimestamp, int aDistance)
		{
			DoAddLogDistanceMoment (__Global.TimestampSysToEs (aTimestamp), aDistance);
		}

		public void AddOilMoment (DateTime aTimestamp, bool aState)
		{
			DoAddOilMoment (__Global.TimestampSysToEs (aTimestamp), aState);
		}

		public void AddDeferralEventMoment (DateTime aTimestamp, int aDeferralDay)
		{
			DoAddDeferralEventMoment (__Global.TimestampSysToEs (aTimestamp), aDeferralDay);
		}

		public virtual void AddShiftExtMoment (DateTime aTimestamp, bool aState)
		{
			DoAddShiftExtMoment (__Global.TimestampSysToEs (aTimestamp), aState);
		}

		public void AddMultidayResetMoment (DateTime aTimestamp, DateTime aStartOfTotalRest, DateTime aEndOfTotalRest, DateTime aStartOfReset, DateTime aEndOfReset, bool aManual, bool aQualifies, float aHoursWorked, float aMissingRestHours, string aDisqualificationReason, bool aDisqualifiedNotSpanningOneToFiveTwice, bool aDisqualifiedTooFrequent)
		{
			DoAddMultidayResetMoment (__Global.TimestampSysToEs (aTimestamp), __Global.TimestampSysToEs (aStartOfTotalRest), __Global.TimestampSysToEs (aEndOfTotalRest), __Global.TimestampSysToEs (aStartOfReset), __Global.TimestampSysToEs (aEndOfReset), aManual, aQualifies, aHoursWorked, aMissingRestHours, aDisqualificationReason, aDisqualifiedNotSpanningOneToFiveTwice, aDisqualifiedTooFrequent
			);
		}

		/// <summary>
		/// Audits only the dates returned by OnRequestEditedDates. With no handler set, no range is
		/// audited and only OnAuditComplete can fire.
		/// </summary>
		public virtual void AuditDriver (DateTime lastLog)
		{
			DoAuditDriver (__Global.TimestampSysToEs (lastLog));
		}

		public void AuditDriver (string auditDefaultJurisdiction, float auditDefaultSpeedLimit, DateTime EndOfTime)
		{
			DoAuditDriver (auditDefaultJurisdiction, auditDefaultSpeedLimit, __Global.TimestampSysToEs (EndOfTime));
		}

		public virtual void AuditMultidayRange (DateTime start, DateTime finish)
		{
			DoAuditMultidayRange (__Global.TimestampSysToEs (start), __Global.TimestampSysToEs (finish));
		}

		/// <summary>
		/// Results are read afterwards through the Driving, Onduty, Shift, UnbrokenDriving,
		/// Multiday and LogSpeed properties.
		/// </summary>
		public virtual void AuditPoint (DateTime point)
		{
			DoAuditPoint (__Global.TimestampSysToEs (point));
		}

		public virtual void AuditPoint (DateTime point, int curAuditMode)
		{
			DoAuditPoint (__Global.TimestampSysToEs (point), curAuditMode, true);
		}

		public virtual void AuditRange (DateTime start, DateTime finish)
		{
			DoAuditRange (__Global.TimestampSysToEs (start), __Global.TimestampSysToEs (finish));
		}

		public void ClearDutyMoments (DateTime aFrom, DateTime aTo)
		{
			DoClearDutyMoments (__Global.TimestampSysToEs (aFrom), __Global.TimestampSysToEs (aTo));
		}

		public void ClearJurisdictionMoments (DateTime aFrom, DateTime aTo)
		{
			DoClearJurisdictionMoments (__Global.TimestampSysToEs (aFrom), __Global.TimestampSysToEs (aTo));
		}

		public void ClearLogDistanceMoments (DateTime aFrom, DateTime aTo)
		{
			DoClearLogDistanceMoments (__Global.TimestampSysToEs (aFrom), __Global.TimestampSysToEs (aTo));
		}

		public void ClearOilMoments (DateTime aFrom, DateTime aTo)
		{
			DoClearOilMoments (__Global.TimestampSysToEs (aFrom), __Global.TimestampSysToEs (aTo));
		}

		public void ClearDeferralEventMoments (DateTime aFrom, DateTime aTo)
		{
			DoClearDeferralEventMoments (__Global.TimestampSysToEs (aFrom), __Global.TimestampSysToEs (aTo));
		}

		public void ClearShiftExtMoments (DateTime aFrom, DateTime aTo)
		{
			DoClearShiftExtMoments (__Global.TimestampSysToEs (aFrom), __Global.TimestampSysToEs (aTo));
		}

		public void ClearSpeedLimitMoments (DateTime aFrom, DateTime aTo)
		{
			DoClearSpeedLimitMoments (__Global.TimestampSysToEs (aFrom), __Global.TimestampSysToEs (aTo));
		}

		/// <summary>
		/// Empties the listed log timelines and the extra-moment marker. Calculators, their
		/// audited-through marks and callbacks are kept.
		/// </summary>
		public void Reset ()
		{
			FJurisdictionAddedAtBeginningOfDataTimestamp = int.MinValue;
			FLogData.DutyTimeline.Clear ();
			FLogData.AnchorTimeline.Clear ();
			FLogData.JurisdictionTimeline.Clear ();
			FLogData.LogDistanceTimeline.Clear ();
			FLogData.OilTimeline.Clear ();
			FLogData.ShiftExtTimeline.Clear ();
			FLogData.ShortRestTimeline.Clear ();
			FLogData.SpeedLimitTimeline.Clear ();
			FLogData.MultidayResetTimeline.Clear ();
			FLogData.LogStartTimeline.Clear ();
		}

		public System.Collections.Generic.List<Violation> GetViolations (string auditDefaultJurisdiction, float auditDefaultSpeedLimit, DateTime EndOfTime)
		{
			int j;
			System.Collections.Generic.List<Violation> returnThis = new	System.Collections.Generic.List<Violation> ();

			// Each call builds a new public list from the internal Violations list.
			DoGetViolations (auditDefaultJurisdiction, auditDefaultSpeedLimit, __Global.TimestampSysToEs (EndOfTime));
			for (j = 0; j <= Violations.Count - 1; j++) {
				returnThis.Add (Violations [j].ToViolation ());
			}
			return returnThis;
		}

		/// <summary>
		/// Runs only the multiday pass, with MultiDayDetails as the details handler and violation
		/// reporting switched off, and collects one Recap per callback into a fresh list. EndOfTime
		/// gets the same temporary off-duty moment as in DoAuditDriver.
		/// </summary>
		public System.Collections.Generic.List<Recap> GetRecapHistory (string auditDefaultJurisdiction, DateTime EndOfTime)
		{
			TViolationFoundEvent OnViolationFoundBackup;
			TMultiDayDetailsEvent OnMultidayDetailsBackup;
			ResetAuditor ();
			AuditMode = (int)__Global.TAuditModeRec.Start;
			DefaultJurisdiction = auditDefaultJurisdiction;
			OnMultidayDetailsBackup = this.OnMultidayDetails;
			OnMultidayDetails = new TMultiDayDetailsEvent (MultiDayDetails);
			OnViolationFoundBackup = FViolationGateway.OnViolationFound;
			OnViolationFound = null;
			Recaps = new System.Collections.Generic.List<Recap> ();
			TheEndOfTime = EndOfTime;

			int startOfEndOfTime;
			startOfEndOfTime = __Global.TimestampSysToEs (EndOfTime);
			DutyTimeline.MoveOnOrAfter (startOfEndOfTime);
			bool haveToday;
			haveToday = (DutyTimeline.Timestamp == startOfEndOfTime);
			if (!haveToday) {
				var dutyMoment = new TDutyMoment ();
				dutyMoment.Timestamp = startOfEndOfTime;
				dutyMoment.DutyStatus = (int)TLogDutyStatus.OffDuty;
				DutyTimeline.Insert (dutyMoment);
			}
			DoAuditMultidayRange (DutyTimeline.EarliestTimestamp, DutyTimeline.LatestTimestamp);
			OnViolationFound = OnViolationFoundBackup;
			OnMultidayDetails = OnMultidayDetailsBackup;
			if (!haveToday)
				DutyTimeline.DeleteRange (__Global.TimestampSysToEs (EndOfTime), __Global.TimestampSysToEs (EndOfTime));
			return Recaps;
		}

		public
	      System.Collections.Generic.List<AuditSnapshot> GetCurrentStatus (string auditDefaultJurisdiction, DateTime auditTimestamp, int mode, bool addDrivingToEnd = true)
		{
			int j;
			TAuditSnapshot snap;
			System.Collections.Generic.List<AuditSnapshot> returnThis = new System.Collections.Generic.List<AuditSnapshot> ();
			// Converts each internal snapshot item into a public AuditSnapshot. Elapsed values are
			// converted inside ToAuditSnapshot.
			snap = DoGetCurrentStatus (auditDefaultJurisdiction, __Global.TimestampSysToEs (auditTimestamp), mode, addDrivingToEnd);
			for (j = 0; j <= snap.Count - 1; j++) {
				returnThis.Add (snap [j].ToAuditSnapshot ());
			}
			return returnThis;
		}

		public Forcast GetForcast (string auditDefaultJurisdiction, DateTime auditTimestamp)
		{
			TForcast tempForcast;
			PrireTo.Audit.Forcast returnThis;
			int j;
			AuditSnapshot snap;
			RestForcast rest;
			tempForcast = DoGetForcast (auditDefaultJurisdiction, __Global.TimestampSysToEs (auditTimestamp));

			returnThis = new PrireTo.Audit.Forcast ();
			// Reports the active spanning calculator's code after the forecast, which is the
			// jurisdiction DoGetForcast activated at the point.
			returnThis.Jurisdiction = CurSpanningAudit.JurisCode;
			returnThis.CurrentSnapshot = new System.Collections.Generic.List<AuditSnapshot> ();
			for (j = 0; j <= tempForcast.CurrentSnapshot.Count - 1; j++) {
				snap = new AuditSnapshot ();
				snap.Available = __Global.ElapsedTimeEsToSys (tempForcast.CurrentSnapshot [j].Available);
				snap.Limit = __Global.ElapsedTimeEsToSys (tempForcast.CurrentSnapshot [j].Limit);
				snap.Used = __Global.ElapsedTimeEsToSys (tempForcast.CurrentSnapshot [j].Used);
				snap.Rule = __Global.ViolationIndicatorToStr (tempForcast.CurrentSnapshot [j].Rule);
				snap.RuleType = tempForcast.CurrentSnapshot [j].RuleType;
				returnThis.CurrentSnapshot.Add (snap);
			}
			returnThis.RestForcasts = new System.Collections.Generic.List<RestForcast> ();
			for (j = 0; j <= tempForcast.RestForcasts.Count - 1; j++) {
				rest = new RestForcast ();
				rest.RestType = (tempForcast.RestForcasts [j] as TRestForcast).RestType;
				rest.TargetRest = __Global.ElapsedTimeEsToSys ((tempForcast.RestForcasts [j] as TRestForcast).TargetRest);
				rest.MinimumRest = __Global.ElapsedTimeEsToSys ((tempForcast.RestForcasts [j] as TRestForcast).MinimumRest);
				rest.AvailableIncrease = __Global.ElapsedTimeEsToSys ((tempForcast.RestForcasts [j] as TRestForcast).AvailableIncrease);
				rest.DoesAvailableIncrease = (tempForcast.RestForcasts [j] as TRestForcast).DoesAvailableIncrease;
				rest.CurrentAvailable = __Global.ElapsedTimeEsToSys ((tempForcast.RestForcasts [j] as TRestForcast).CurrentAvailable);
				rest.NewAvailable = __Global.ElapsedTimeEsToSys ((tempForcast.RestForcasts [j] as TRestForcast).NewAvailable);
				rest.DutyStatuses = (tempForcast.RestForcasts [j] as TRestForcast).DutyStatuses;
				rest.LimitingRule = (tempForcast.RestForcasts [j] as TRestForcast).LimitingRule;
				returnThis.RestForcasts.Add (rest);
			}
			return returnThis;
		}
	}

	#endregion

	#region private

	public partial class Auditor : IDisposable {
		private TSpanningCalculator CurSpanningAudit {
			get {
				return GetCurSpanningAudit ();
			}
		}

		private TMultidayCalculatorBase CurMultidayAudit {
			get {
				return GetCurMultidayAudit ();
			}
		}

		/// <summary>
		/// The setter does more than store the value: see SetTimestamp.
		/// </summary>
		internal int Timestamp {
			get {
				return FTimestamp;
			}
			set {
				SetTimestamp (value);
			}
		}

		internal TLogData LogData {
			get {
				return FLogData;
			}
			set {
				FLogData = value;
			}
		}

		internal TJurisdictions Jurisdictions {
			get {
				return GetJurisdictions ();
			}
		}

		internal TViolationGateway ViolationGateway {
			get {
				return FViolationGateway;
			}
			set {
				SetViolationGateway (value);
			}
		}

		internal int AffectedZoneStart {
			get {
				return FAffectedZoneStart;
			}
		}

		internal int AffectedZoneFinish {
			get {
				return FAffectedZoneFinish;
			}
		}

		internal TDutyTimeline DutyTimeline {
			get {
				return GetDutyTimeline ();
			}
		}

		/// <summary>
		/// Raw values are in internal units, exactly as copied by DoAuditPoint.
		/// </summary>
		internal int RawDrivingAvailable {
			get {
				return FDrivingAvailable;
			}
		}


		internal int RawDrivingUsed {
			get {
				return FDrivingUsed;
			}
		}

		internal int RawDrivingLimit {
			get {
				return FDrivingLimit;
			}
		}

		internal int RawMultidayAvailable {
			get {
				return FMultidayAvailable;
			}
		}

		internal int RawMultidayUsed {
			get {
				return FMultidayUsed;
			}
		}

		internal int RawMultidayLimit {
			get {
				return FMultidayLimit;
			}
		}

		internal int RawOndutyAvailable {
			get {
				return FOndutyAvailable;
			}
		}

		internal int RawOndutyUsed {
			get {
				return FOndutyUsed;
			}
		}

		internal int RawOndutyLimit {
			get {
				return FOndutyLimit;
			}
		}

		internal int RawShiftAvailable {
			get {
				return FShiftAvailable;
			}
		}

		internal int RawShiftUsed {
			get {
				return FShiftUsed;
			}
		}

		internal int RawShiftLimit {
			get {
				return FShiftLimit;
			}
		}

		internal int RawUnbrokenDrivingAvailable {
			get {
				return FUnbrokenDrivingAvailable;
			}
		}

		internal int RawUnbrokenDrivingUsed {
			get {
				return FUnbrokenDrivingUsed;
			}
		}

		internal int RawUnbrokenDrivingLimit {
			get {
				return FUnbrokenDrivingLimit;
			}
		}

		public int AuditMode {
			get {
				return FAuditMode;
			}
			set {
				FAuditMode = value;
			}
		}

		public string DefaultJurisdiction {
			get {
				return GetDefaultJurisdiction ();
			}
			set {
				SetDefaultJurisdiction (value);
			}
		}

		public float DefaultSpeedLimit {
			get {
				return GetDefaultSpeedLimit ();
			}
			set {
				SetDefaultSpeedLimit (value);
			}
		}

		public string DriverCode {
			get {
				return GetDriverCode ();
			}
			set {
				SetDriverCode (value);
			}
		}

		public string DrivingType {
			get {
				return GetDrivingType ();
			}
			set {
				SetDrivingType (value);
			}
		}

		public int DriverTimezoneId {
			get {
				return GetDriverTimezoneId ();
			}
			set {
				SetDriverTimezoneId (value);
			}
		}

		/// <summary>
		/// Both reflect the last CalculateLogSpeeds run, which DoAuditPoint and
		/// AuditLogSpeedEditedRange trigger.
		/// </summary>
		public float LogSpeedActualSpeed {
			get {
				return FLogSpeedActualSpeed;
			}
		}

		public float LogSpeedMaxSpeed {
			get {
				return FLogSpeedMaxSpeed;
			}
		}

		public TAuditCompleteEvent OnAuditComplete {
			get {
				return FOnAuditComplete;
			}
			set {
				FOnAuditComplete = value;
			}
		}

		public TMultiDayDetailsEvent OnMultidayDetails {
			get {
				return FOnMultidayDetails;
			}
			set {
				FOnMultidayDetails = value;
			}
		}

		public TMultiDayTotalsEvent OnMultidayTotals {
			get {
				return FOnMultidayTotals;
			}
			set {
				FOnMultidayTotals = value;
			}
		}

		/// <summary>
		/// The write-only handler properties forward the callback to the timeline or gateway that
		/// raises it. They have no getter because the value is stored in those objects.
		/// </summary>
		public TNeedMoreDataEvent OnNeedMoreDutyStatusData {
			set {
				SetOnNeedMoreDutyStatusData (value);
			}
		}

		public TNeedMoreDataEvent OnNeedMoreJurisdictionData {
			set {
				SetOnNeedMoreJurisdictionData (value);
			}
		}

		public TNeedMoreDataEvent OnNeedMoreSpeedLimitData {
			set {
				SetOnNeedMoreSpeedLimitData (value);
			}
		}

		public TNeedMoreDataEvent OnNeedMoreLogDistanceData {
			set {
				SetOnNeedMoreLogDistanceData (value);
			}
		}

		public TNeedMoreDataEvent OnNeedMoreOilData {
			set {
				SetOnNeedMoreOilData (value);
			}
		}

		public TNeedMoreDataEvent OnNeedMoreDeferralEventData {
			set {
				SetOnNeedMoreDeferralEventData (value);
			}
		}

		public TNeedMoreDataEvent OnNeedMoreShiftExtensionData {
			set {
				SetOnNeedMoreShiftExtensionData (value);
			}
		}

		public TClearDataForTimeRangeEvent OnClearShiftExtensionDataForTimeRange {
			set {
				SetOnClearShiftExtensionDataForTimeRange (value);
			}
		}

		public TDataAddedEvent OnShiftExtensionDataAdded {
			set {
				SetOnShiftExtensionDataAdded (value);
			}
		}

		public TSpeedingViolationFoundEvent OnSpeedingViolationFound {
			set {
				SetOnSpeedingViolationFound (value);
			}
		}

		public TRequestEditedDatesEvent OnRequestEditedDates {
			get {
				return FOnRequestEditedDates;
			}
			set {
				FOnRequestEditedDates = value;
			}
		}

		public TViolationClearRangeEvent OnViolationClearRange {
			set {
				SetOnViolationClearRange (value);
			}
		}

		public TViolationFoundEvent OnViolationFound {
			get {
				return GetOnViolationFound ();
			}
			set {
				SetOnViolationFound (value);
			}
		}

		public TMultidayResetAddedEvent OnMultidayResetAdded {
			set {
				SetOnMultidayResetAdded (value);
			}
		}

		public TClearDataForTimeRangeEvent OnMultidayResetClearRange {
			set {
				SetOnMultidayResetClearRange (value);
			}
		}

		public TRecapEvent OnRecap {
			get {
				return GetOnRecap ();
			}
			set {
				SetOnRecap (value);
			}
		}

		public TRecapClearRangeEvent OnRecapClearRange {
			get {
				return GetOnRecapClearRange ();
			}
			set {
				SetOnRecapClearRange (value);
			}
		}

		public TimeSpan DrivingAvailable {
			get {
				return GetDrivingAvailable ();
			}
		}

		public TimeSpan DrivingUsed {
			get {
				return GetDrivingUsed ();
			}
		}

		public TimeSpan DrivingLimit {
			get {
				return GetDrivingLimit ();
			}
		}

		public TimeSpan LogStartTime {
			get {
				return GetLogStartTime ();
			}
			set {
				SetLogStartTime (value);
			}
		}

		public TimeSpan MultidayAvailable {
			get {
				return GetMultidayAvailable ();
			}
		}

		public TimeSpan MultidayUsed {
			get {
				return GetMultidayUsed ();
			}
		}

		public TimeSpan MultidayLimit {
			get {
				return GetMultidayLimit ();
			}
		}

		public TimeSpan OndutyAvailable {
			get {
				return GetOndutyAvailable ();
			}
		}

		public TimeSpan OndutyUsed {
			get {
				return GetOndutyUsed ();
			}
		}

		public TimeSpan OndutyLimit {
			get {
				return GetOndutyLimit ();
			}
		}

		public TimeSpan ShiftAvailable {
			get {
				return GetShiftAvailable ();
			}
		}

		public TimeSpan ShiftUsed {
			get {
				return GetShiftUsed ();
			}
		}

		public TimeSpan ShiftLimit {
			get {
				return GetShiftLimit ();
			}
		}

		public TimeSpan UnbrokenDrivingAvailable {
			get {
				return GetUnbrokenDrivingAvailable ();
			}
		}

		public TimeSpan UnbrokenDrivingUsed {
			get {
				return GetUnbrokenDrivingUsed ();
			}
		}

		public TimeSpan UnbrokenDrivingLimit {
			get {
				return GetUnbrokenDrivingLimit ();
			}
		}

		public DateTime MinTimestamp {
			get {
				return GetMinTimestamp ();
			}
		}

		public DateTime MidTimestamp {
			get {
				return GetMidTimestamp ();
			}
		}

		public DateTime MaxTimestamp {
			get {
				return GetMaxTimestamp ();
			}
		}

		public bool DeferralDayRequired {
			get {
				return GetDeferralDayRequired ();
			}
			set {
				SetDeferralDayRequired (value);
			}
		}
	}

	#endregion
}
