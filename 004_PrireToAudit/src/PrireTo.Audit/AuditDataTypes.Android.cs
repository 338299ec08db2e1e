/*
 * Audits driver duty logs for violations and reports them out as public records. The two-day
 * driving accumulator adds the first day's driving to the current day's driving while a deferral
 * is in progress. When it is not deferring and a violation was found, it sends the violation to
 * the gateway through NoteViolation. The gateway converts the internal integer times to DateTime
 * and TimeSpan and calls the matching callback, but only when the gateway is enabled and that
 * callback is set. TViolation.ToViolation does the same conversion to build the public Violation,
 * and Recap carries recap figures and hourly history out to callers. Each class with a MetaClass
 * gets a singleton built in a static constructor, which reports the class's type and creates
 * instances through @new.
 */
using System;
using System.Collections.Generic;
using PrireTo.Audit;

namespace PrireTo.Audit
{
  /// <summary>
  /// Accumulates driving time for a two-day deferral check. Its used total spans the previous day
  /// and the current one, and it is measured against the jurisdiction's
  /// MaxDrivingPerTwoDaysWhenDeferring rather than a single-day limit. Only the (aJur, curRuleType)
  /// constructor produces an instance.
  /// </summary>
  internal class TTwoDayDrivingAccumulator : TTimeAccumulator
  {
    /// <summary>
    /// Driving carried over from the first day. ReportAnyViolations sets it from FUsed, and it
    /// stays non-zero only when that call finds FDeferring true.
    /// </summary>
    protected int DayOneUsed;

    /// <summary>
    /// Replaces the base total with the sum over both days. For example, DayOneUsed 8 and FUsed 3
    /// give 11, so second-day driving counts against the two-day limit together with the first day.
    /// </summary>
    protected override int GetUsed()
    {
      return FUsed + DayOneUsed;
    }

    /// <summary>
    /// Passes null log data and a null gateway to the base, with DrivingPerDay as the rule type,
    /// and ignores curRuleType. Log data has to be supplied afterwards through the LogData setter
    /// before segments are processed.
    /// </summary>
    public TTwoDayDrivingAccumulator(TJurisdiction aJur, TViolationIndicator curRuleType)
    : base(null, aJur, TViolationIndicator.DrivingPerDay, null)
    {
      TTwoDayDrivingAccumulator _ = this;

      // Assigned after the base constructor has run, so this two-day deferral limit is the Limit
      // in effect for the instance.
      _.Limit = aJur.MaxDrivingPerTwoDaysWhenDeferring;
      DayOneUsed = 0;
    }

    public TTwoDayDrivingAccumulator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
    : base(aLogData, aJur, curRuleType, aViolationGateway)
    {
      throw new Exception("Don't use this constructor (TTwoDayDrivingAccumulator)");
    }

    public TTwoDayDrivingAccumulator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
    : base(aLogData, aJur, aViolationGateway)
    {
      throw new Exception("Don't use this constructor (TTwoDayDrivingAccumulator)");
    }

    public TTwoDayDrivingAccumulator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
    : base(aLogData, aJuris, aViolationGateway)
    {
      throw new Exception("Don't use this constructor (TTwoDayDrivingAccumulator)");
    }

    /// <summary>
    /// Only segments with a driving duty status add to the total; all other statuses are skipped.
    /// </summary>
    public override bool AccumulatableTime()
    {
      return FLogData.DutyStatus == TDutyStatus.dsDriving;
    }

    public override void ProcessSegment()
    {
      base.ProcessSegment();
    }

    /// <summary>
    /// Closes a period. The period's FUsed is captured first. If FDeferring is set, that value
    /// stays in DayOneUsed so the next period's GetUsed includes it. Otherwise any violation is
    /// reported and the carry-over is dropped. Violation tracking is cleared and Zero is called on
    /// every path.
    /// </summary>
    public override void ReportAnyViolations()
    {
      TTwoDayDrivingAccumulator _ = this;

      int limitSize = 0;
      int restReqSize = 0; 
      
      int ignoreThis = 0;
      // Has to happen before Zero, which is called at the end, so the period's total is kept for
      // the deferring case.
      DayOneUsed = FUsed;

      if (!FDeferring)
      {
        // A violation is reported only when there is no deferral result and the base tracking
        // flagged one. A period with a deferral result is not reported here.
        if (FDeferralResult == TDeferralResult.drNone && FViolationFound)
        {
          ((TTimeAccumulator.MetaClass)GetMetaClass()).RuleTypeToLimits(FJur, FRuleType,
            ref limitSize, ref restReqSize, ref ignoreThis);

          // RuleTypeToLimits fills restReqSize and ignoreThis by reference. The reported limit is
          // this instance's two-day Limit rather than the limitSize it fills, and ignoreThis is
          // passed in the multidayNumDays position.
          FViolationGateway.NoteViolation(FLogData.DriverCode, FJur.Name, FRuleType,
                FViolationStart, FViolationFinish, FTimeInViolation, FTotalTimeInViolation,
                FHighestTimeOverLimit, FCurRestDeficit, _.Limit, restReqSize, ignoreThis);
        }

        // Not deferring, so the next period starts from its own usage only. Without this, day-one
        // driving would be counted again.
        DayOneUsed = 0;
      }
      ClearViolationTracking();

      Zero();
    }

    public override TAuditClientObject.MetaClass GetMetaClass()
    {
      return TTwoDayDrivingAccumulator.MetaClass.Instance;
    }

    /// <summary>
    /// Write-only setter that hands the value to SetLogData. The working constructor passes null
    /// log data, so this is how an instance gets its data.
    /// </summary>
    public TLogData LogData
    {
      set
      {
        TTwoDayDrivingAccumulator _ = this;
        _.SetLogData(value);
      }
    }


    /// <summary>
    /// Singleton type descriptor and factory for the accumulator. fInstance is created once in the
    /// static constructor, and Instance hides the base class's Instance.
    /// </summary>
    new public class MetaClass : TTimeAccumulator.MetaClass
    {
      static internal readonly TTwoDayDrivingAccumulator.MetaClass fInstance;

      new public static TTwoDayDrivingAccumulator.MetaClass Instance
      {
        get
        {
          return fInstance;
        }
      }

      static MetaClass()
      {
        fInstance = new TTwoDayDrivingAccumulator.MetaClass();
      }

      public override Type ActualType
      {
        get
        {
          return typeof(TTwoDayDrivingAccumulator);
        }
      }

      /// <summary>
      /// A new overload rather than an override, so it is reachable only through this MetaClass
      /// type. It is the only factory here that calls the working constructor.
      /// </summary>
      public Object @new(TJurisdiction aJur, TViolationIndicator curRuleType)
      {

        return new TTwoDayDrivingAccumulator(aJur, curRuleType);
      }

      /// <summary>
      /// Forwards to a constructor that throws, so calling it always raises an exception.
      /// </summary>
      public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
      {

        return new TTwoDayDrivingAccumulator(aLogData, aJur, curRuleType, aViolationGateway);
      }

      public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
      {

        return new TTwoDayDrivingAccumulator(aLogData, aJur, aViolationGateway);
      }

      public override Object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
      {

        return new TTwoDayDrivingAccumulator(aLogData, aJuris, aViolationGateway);
      }
    }
  }


  /// <summary>
  /// A Public version of 'TViolation'.
  /// </summary>
  public class Violation
  {
    /// <summary>
    /// Public form of a violation. Rule is the text of the indicator, the start and end are
    /// DateTimes, and the durations are TimeSpans, all filled by TViolation.ToViolation.
    /// </summary>
    private string FDriverCode;
    public string DriverCode
    {
      get
      {
        return FDriverCode;
      }
      set
      {
        FDriverCode = value;
      }
    }

    private string FJurisdiction;
    public string Jurisdiction
    {
      get
      {
        return FJurisdiction;
      }
      set
      {
        FJurisdiction = value;
      }
    }

    private string FRule;
    public string Rule
    {
      get
      {
        return FRule;
      }
      set
      {
        FRule = value;
      }
    }

    private System.DateTime FStartTime;
    public System.DateTime StartTime
    {
      get
      {
        return FStartTime;
      }
      set
      {
        FStartTime = value;
      }
    }

    private System.DateTime FEndTime;
    public System.DateTime EndTime
    {
      get
      {
        return FEndTime;
      }
      set
      {
        FEndTime = value;
      }
    }

    private System.TimeSpan FTimeInViolation;
    public System.TimeSpan TimeInViolation
    {
      get
      {
        return FTimeInViolation;
      }
      set
      {
        FTimeInViolation = value;
      }
    }

    private System.TimeSpan FTotalTimeInViolation;
    public System.TimeSpan TotalTimeInViolation
    {
      get
      {
        return FTotalTimeInViolation;
      }
      set
      {
        FTotalTimeInViolation = value;
      }
    }

    private System.TimeSpan FTimeOverLimit;
    public System.TimeSpan TimeOverLimit
    {
      get
      {
        return FTimeOverLimit;
      }
      set
      {
        FTimeOverLimit = value;
      }
    }

    private System.TimeSpan FLimitSize;
    public System.TimeSpan LimitSize
    {
      get
      {
        return FLimitSize;
      }
      set
      {
        FLimitSize = value;
      }
    }

    private System.TimeSpan FRestRequiredSize;
    public System.TimeSpan RestRequiredSize
    {
      get
      {
        return FRestRequiredSize;
      }
      set
      {
        FRestRequiredSize = value;
      }
    }

    /// <summary>
    /// Copied from TViolation without conversion, because it is a count of days and not a time
    /// value.
    /// </summary>
    private int FCycleNumberOfDays;
    public int CycleNumberOfDays
    {
      get
      {
        return FCycleNumberOfDays;
      }
      set
      {
        FCycleNumberOfDays = value;
      }
    }
  }


  /// <summary>
  /// Internal violation record whose public version is 'Violation'.
  /// </summary>
  internal class TViolation
  {
    /// <summary>
    /// Times in this record are integers in the internal encoding. ToViolation turns them into
    /// DateTime and TimeSpan with the __Global helpers.
    /// </summary>
    private string FDriverCode;
    public string DriverCode
    {
      get
      {
        return FDriverCode;
      }
      set
      {
        FDriverCode = value;
      }
    }

    private string FJurisdiction;
    public string Jurisdiction
    {
      get
      {
        return FJurisdiction;
      }
      set
      {
        FJurisdiction = value;
      }
    }

    private TViolationIndicator FRule;
    public TViolationIndicator Rule
    {
      get
      {
        return FRule;
      }
      set
      {
        FRule = value;
      }
    }

    /// <summary>
    /// StartTime and EndTime are points in time, which need TimestampEsToSys to convert, unlike the
    /// duration fields below.
    /// </summary>
    private int FStartTime;
    public int StartTime
    {
      get
      {
        return FStartTime;
      }
      set
      {
        FStartTime = value;
      }
    }

    private int FEndTime;
    public int EndTime
    {
      get
      {
        return FEndTime;
      }
      set
      {
        FEndTime = value;
      }
    }

    /// <summary>
    /// TimeInViolation and the fields after it up to RestRequiredSize are durations, which need
    /// ElapsedTimeEsToSys to convert.
    /// </summary>
    private int FTimeInViolation;
    public int TimeInViolation
    {
      get
      {
        return FTimeInViolation;
      }
      set
      {
        FTimeInViolation = value;
      }
    }

    private int FTotalTimeInViolation;
    public int TotalTimeInViolation
    {
      get
      {
        return FTotalTimeInViolation;
      }
      set
      {
        FTotalTimeInViolation = value;
      }
    }

    private int FTimeOverLimit;
    public int TimeOverLimit
    {
      get
      {
        return FTimeOverLimit;
      }
      set
      {
        FTimeOverLimit = value;
      }
    }

    private int FLimitSize;
    public int LimitSize
    {
      get
      {
        return FLimitSize;
      }
      set
      {
        FLimitSize = value;
      }
    }

    private int FRestRequiredSize;
    public int RestRequiredSize
    {
      get
      {
        return FRestRequiredSize;
      }
      set
      {
        FRestRequiredSize = value;
      }
    }

    private int FCycleNumberOfDays;
    public int CycleNumberOfDays
    {
      get
      {
        return FCycleNumberOfDays;
      }
      set
      {
        FCycleNumberOfDays = value;
      }
    }

    /// <summary>
    /// Builds a new public Violation on each call, one property at a time. Timestamp fields and
    /// duration fields go through different converters, so swapping one for the other would produce
    /// wrong values.
    /// </summary>
    public Violation ToViolation()
    {
      TViolation _ = this;

      Violation result = new Violation();
      result.DriverCode = _.DriverCode;
      result.Jurisdiction = _.Jurisdiction;
      result.Rule = __Global.ViolationIndicatorToStr(_.Rule);
      result.StartTime = __Global.TimestampEsToSys(_.StartTime);
      result.EndTime = __Global.TimestampEsToSys(_.EndTime);
      result.TimeInViolation = __Global.ElapsedTimeEsToSys(_.TimeInViolation);
      result.TotalTimeInViolation = __Global.ElapsedTimeEsToSys(_.TotalTimeInViolation);
      result.TimeOverLimit = __Global.ElapsedTimeEsToSys(_.TimeOverLimit);
      result.LimitSize = __Global.ElapsedTimeEsToSys(_.LimitSize);
      result.RestRequiredSize = __Global.ElapsedTimeEsToSys(_.RestRequiredSize);
      result.CycleNumberOfDays = _.CycleNumberOfDays;

      return result;
    }
  }


  /// <summary>
  /// A TObjectList narrowed to TViolation items by a hiding indexer.
  /// </summary>
  internal class TViolationList : TObjectList
  {

    protected TViolation GetItem(int index)
    {
      // Uses an as cast, so an item that is not a TViolation comes back as null instead of raising
      // an exception.
      return base[index] as TViolation;
    }

    protected void SetItem(int index, TViolation value)
    {
      base[index] = value;
    }

    /// <summary>
    /// IndexerName sets the indexer's name in metadata to Items. Because it hides the base indexer,
    /// code holding a base-typed reference gets the base element type instead.
    /// </summary>
    [System.Runtime.CompilerServices.IndexerName("Items")]
    new public TViolation this[int index] 
    {
      get
      {
        TViolationList _ = this;

        return _.GetItem(index);
      }
      set
      {
        TViolationList _ = this;

        _.SetItem(index, value);
      }
    }

    public override TObjectList.MetaClass GetMetaClass()
    {
      return TViolationList.MetaClass.Instance;
    }

    new public class MetaClass : TObjectList.MetaClass
    {
      /// <summary>
      /// Hides the base MetaClass's fInstance, so each class keeps its own singleton.
      /// </summary>
      static new internal readonly TViolationList.MetaClass fInstance;

      new public static TViolationList.MetaClass Instance
      {
        get
        {
          return fInstance;
        }
      }

      static MetaClass()
      {
        fInstance = new TViolationList.MetaClass();
      }

      public override Type ActualType
      {
        get
        {
          return typeof(TViolationList);
        }
      }

      public override Object @new()
      {
        return new TViolationList();
      }
    }
  }

  /// <summary>
  /// Time range tied to a rule type and jurisdiction. Int32.MinValue for Start and Finish, and -1
  /// for the rule type id, serve as not-set markers.
  /// </summary>
  internal class TAuditRuleTimeRangeItem
  {
    protected int FRuleTypeId;
    protected int FFinish;
    protected string FJurisCode;
    protected int FRecordID;
    protected int FStart;

    public TAuditRuleTimeRangeItem()
    {
      FFinish = Int32.MinValue;
      FStart = Int32.MinValue;
      FRuleTypeId = -1;
    }

    public int Finish
    {
      get
      {
        return FFinish;
      }
      set
      {
        FFinish = value;
      }
    }

    public string JurisCode
    {
      get
      {
        return FJurisCode;
      }
      set
      {
        FJurisCode = value;
      }
    }

    public int RuleType
    {
      get
      {
        return FRuleTypeId;
      }
      set
      {
        FRuleTypeId = value;
      }
    }

    public int Start
    {
      get
      {
        return FStart;
      }
      set
      {
        FStart = value;
      }
    }
  }


  /// <summary>
  /// Adds violation measurements to a time range. Its RuleType, typed TViolationIndicator, hides
  /// the base integer RuleType, so a base-typed reference reads and writes FRuleTypeId instead of
  /// FRuleType.
  /// </summary>
  internal class TViolationDetail : TAuditRuleTimeRangeItem
  {
    protected int FLimitSize;
    protected int FMultidayNumDays;
    protected int FRestDeficit;
    protected int FRestReqSize;
    protected TViolationIndicator FRuleType;
    protected int FTimeInViolation;
    protected int FTimeOverLimit;

    /// <summary>
    /// Every numeric field starts at Int32.MinValue as a not-set marker, except MultidayNumDays,
    /// which starts at -1. RuleType defaults to Falsification.
    /// </summary>
    public TViolationDetail()
    {
      TViolationDetail _ = this;

      _.Start = Int32.MinValue;
      _.Finish = Int32.MinValue;
      _.LimitSize = Int32.MinValue;
      _.MultidayNumDays = -1;
      _.RestDeficit = Int32.MinValue;
      _.RestReqSize = Int32.MinValue;
      _.RuleType = TViolationIndicator.Falsification;
      _.TimeInViolation = Int32.MinValue;
      _.TimeOverLimit = Int32.MinValue;
    }

    public int LimitSize
    {
      get
      {
        return FLimitSize;
      }
      set
      {
        FLimitSize = value;
      }
    }

    public int MultidayNumDays
    {
      get
      {
        return FMultidayNumDays;
      }
      set
      {
        FMultidayNumDays = value;
      }
    }

    public int RestDeficit
    {
      get
      {
        return FRestDeficit;
      }
      set
      {
        FRestDeficit = value;
      }
    }

    public int RestReqSize
    {
      get
      {
        return FRestReqSize;
      }
      set
      {
        FRestReqSize = value;
      }
    }

    public TViolationIndicator RuleType
    {
      get
      {
        return FRuleType;
      }
      set
      {
        FRuleType = value;
      }
    }

    public int TimeInViolation
    {
      get
      {
        return FTimeInViolation;
      }
      set
      {
        FTimeInViolation = value;
      }
    }

    public int TimeOverLimit
    {
      get
      {
        return FTimeOverLimit;
      }
      set
      {
        FTimeOverLimit = value;
      }
    }
  }

  /// <summary>
  /// Forwards audit results to optional callbacks. Each Note, Clear and Recap method calls its
  /// callback only when Enabled is true and the callback is set, and otherwise drops the call
  /// without error. ClearViolationRange and NoteViolation convert internal integer times before the
  /// call, while the checkpoint and speeding methods pass them through unchanged.
  /// </summary>
  internal class TViolationGateway : IDisposable
  {
    protected bool FEnabled;
    protected TCheckpointViolationFoundEvent FOnCheckpointViolationFound;
    protected TClearSingleCheckpointViolationEvent FOnClearSingleCheckpointViolation;
    protected TSpeedingViolationFoundEvent FOnSpeedingViolationFound;
    protected TViolationFoundEvent FOnViolationFound;
    protected TViolationClearRangeEvent FOnViolationClearRange;
    protected TRecapEvent FOnRecap;
    protected TRecapClearRangeEvent FOnRecapClearRange;
    /// <summary>
    /// Defaults to true in the constructor; here it is only stored and exposed.
    /// </summary>
    protected bool FReportViolationsOnlyAtFullRest;


    protected bool disposed = false;
    /// <summary>
    /// Sets the callback fields listed below to null so this gateway no longer refers to their
    /// handlers.
    /// </summary>
    protected void Dispose(bool disposing)
    {
      if (!(disposed))
      {
        if (disposing)
        {
        }

        FOnCheckpointViolationFound = null;
        FOnClearSingleCheckpointViolation = null;
        FOnSpeedingViolationFound = null;
        FOnViolationFound = null;
        FOnViolationClearRange = null;
        FOnRecap = null;

      }
    }

    public void Dispose()
    {
      Dispose(true);
      System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// A new gateway starts enabled, with violations reported only at full rest.
    /// </summary>
    public TViolationGateway()
    {
      disposed = false;
      FEnabled = true;
      FReportViolationsOnlyAtFullRest = true;
    }

    public void ClearSingleCheckpointViolation(string driverCode, string violSubClass, int cpTimestamp)
    {
      if (FEnabled && (FOnClearSingleCheckpointViolation != null))
        FOnClearSingleCheckpointViolation(driverCode, violSubClass, cpTimestamp);
    }

    /// <summary>
    /// start and finish go to the handler as DateTimes converted with TimestampEsToSys.
    /// </summary>
    public void ClearViolationRange(string driverCode, int auditType, int start, int finish, string specialCode)
    {
      if (FEnabled && (FOnViolationClearRange != null))
        FOnViolationClearRange(driverCode, auditType,
          __Global.TimestampEsToSys(start), __Global.TimestampEsToSys(finish), specialCode);
    }

    public void NoteCheckpointViolation(string driverCode, string cpType, string violSubClass, 
                                        string description, string location, int cpTimestamp,
                                        int windowStart, int windowFinish, int timeRequired, bool requiredContinuous,
                                        string allowedStatuses)
    {
      if (FEnabled && (FOnCheckpointViolationFound != null))
        FOnCheckpointViolationFound(driverCode, cpType, violSubClass,
          description, location, cpTimestamp,
          windowStart, windowFinish, timeRequired, requiredContinuous,
          allowedStatuses);
    }

    public void NoteSpeedingViolation(string driverCode, TViolationIndicator ruleType, int start, int finish,
                                      int actualTime, int shortestPossibleTime,
                                      float actDistance, float actSpeed,
                                      float maxDistance, float maxSpeed,
                                      string startLocation, string finishLocation)
    {
      if (FEnabled && (FOnSpeedingViolationFound != null))
        FOnSpeedingViolationFound(driverCode, ruleType, start, finish, 
                                      actualTime, shortestPossibleTime,
                                      actDistance, actSpeed, maxDistance, maxSpeed,
                                      startLocation, finishLocation);
    }

    /// <summary>
    /// start and finish are converted as timestamps, and the six duration values as elapsed times.
    /// multidayNumDays is a count and passes through unchanged.
    /// </summary>
    public void NoteViolation(string driverCode, string jurisCode, TViolationIndicator ruleType,
      int start, int finish, int timeInViolation, int totalTimeInViolation,
      int timeOverLimit, int restDeficit, int limitSize, int restReqSize, int multidayNumDays)
    {
      if (FEnabled && (FOnViolationFound != null))
        FOnViolationFound(driverCode, jurisCode, ruleType,
            __Global.TimestampEsToSys(start), __Global.TimestampEsToSys(finish), __Global.ElapsedTimeEsToSys(timeInViolation),
            __Global.ElapsedTimeEsToSys(totalTimeInViolation),
            __Global.ElapsedTimeEsToSys(timeOverLimit), __Global.ElapsedTimeEsToSys(restDeficit),
            __Global.ElapsedTimeEsToSys(limitSize), __Global.ElapsedTimeEsToSys(restReqSize),
            multidayNumDays
            );
    }

    /// <summary>
    /// The dates arrive as DateTime already, so nothing is converted. The integer figures and
    /// dayArray go to the handler as given.
    /// </summary>
    public void Recap(string driverCode, DateTime day, string juris, int available,
                      int used, int usedOnDay, int forcast,
                      int multidayHoursLimit, int multidayNumDays,
                      DateTime endOfLastReset, DateTime endOfLastMidRest, TDayRecord[] dayArray)
    {
      if (FEnabled && (FOnRecap != null))
        FOnRecap(driverCode, day, juris, available, used, usedOnDay, forcast,
            multidayHoursLimit, multidayNumDays,
            endOfLastReset, endOfLastMidRest, dayArray);
    }

    public void RecapClearRange(string driverCode, DateTime start, DateTime finish)
    {
      if (FEnabled && (FOnRecapClearRange != null))
        FOnRecapClearRange(driverCode, start, finish);
    }

    /// <summary>
    /// Setting this to false turns every forwarding method into a no-op while leaving the handlers
    /// attached, so setting it back to true resumes delivery.
    /// </summary>
    public bool Enabled
    {
      get
      {
        return FEnabled;
      }
      set
      {
        FEnabled = value;
      }
    }

    public TClearSingleCheckpointViolationEvent OnClearSingleCheckpointViolation 
    {
      get
      {
        return FOnClearSingleCheckpointViolation;
      }
      set
      {
        FOnClearSingleCheckpointViolation = value;
      }
    }

    public TCheckpointViolationFoundEvent OnCheckpointViolationFound
    {
      get
      {
        return FOnCheckpointViolationFound;
      }
      set
      {
        FOnCheckpointViolationFound = value;
      }
    }

    public TSpeedingViolationFoundEvent OnSpeedingViolationFound
    {
      get
      {
        return FOnSpeedingViolationFound;
      }
      set
      {
        FOnSpeedingViolationFound = value;
      }
    }

    public TViolationFoundEvent OnViolationFound
    {
      get
      {
        return FOnViolationFound;
      }
      set
      {
        FOnViolationFound = value;
      }
    }

    public TViolationClearRangeEvent OnViolationClearRange
    {
      get
      {
        return FOnViolationClearRange;
      }
      set
      {
        FOnViolationClearRange = value;
      }
    }

    public bool ReportViolationsOnlyAtFullRest
    {
      get
      {
        return FReportViolationsOnlyAtFullRest;
      }
      set
      {
        FReportViolationsOnlyAtFullRest = value;
      }
    }

    public TRecapEvent OnRecap
    {
      get
      {
        return FOnRecap;
      }
      set
      {
        FOnRecap = value;
      }
    }

    public TRecapClearRangeEvent OnRecapClearRange
    {
      get
      {
        return FOnRecapClearRange;
      }
      set
      {
        FOnRecapClearRange = value;
      }
    }
    
    public virtual TViolationGateway.MetaClass GetMetaClass()
    {
      return TViolationGateway.MetaClass.Instance;
    }

    public class MetaClass
    {
      static internal readonly TViolationGateway.MetaClass fInstance;

      public static TViolationGateway.MetaClass Instance
      {
        get
        {
          return fInstance;
        }
      }

      static MetaClass()
      {
        fInstance = new TViolationGateway.MetaClass();
      }

      public virtual Type ActualType
      {
        get
        {
          return typeof(TViolationGateway);
        }
      }

      public virtual Object @new()
      {
        return new TViolationGateway();
      }
    }
  }

  /// <summary>
  /// Recap figures for one driver, plus history of hours worked keyed by timestamp, which starts
  /// empty in the constructor.
  /// </summary>
  public class Recap
  {
    private Dictionary<DateTime, double> FHistory;
    private string FDriverCode;
    private string FJurisdiction;
    private int FTier;
    private DateTime FDate;
    private TimeSpan FAvailable;
    private TimeSpan FWorkedToday;
    private TimeSpan FForecast;
    private TimeSpan FCycleHours;
    private int FCycleDays;
    private DateTime FLastResetAt;

    public Recap() {
      FHistory = new Dictionary<DateTime, double>();
    }

    /// <summary>
    /// Dictionary.Add throws an ArgumentException when the timestamp is already present, so each
    /// timestamp can be added only once.
    /// </summary>
    public void AddHistoryItem(DateTime timestamp, double hoursWorked) {
      FHistory.Add(timestamp, hoursWorked);
    }

    public string DriverCode {
      get {
        return FDriverCode;
      }
      set {
        FDriverCode = value;
      }
    }

    public string Jurisdiction {
      get {
        return FJurisdiction;
      }
      set {
        FJurisdiction = value;
      }
    }

    public int Tier {
      get {
        return FTier;
      }
      set {
        FTier = value;
      }
    }

    public DateTime Date {
      get {
        return FDate;
      }
      set {
        FDate = value;
      }
    }

    public TimeSpan Available {
      get {
        return FAvailable;
      }
      set {
        FAvailable = value;
      }
    }

    public TimeSpan WorkedToday {
      get {
        return FWorkedToday;
      }
      set {
        FWorkedToday = value;
      }
    }

    public TimeSpan Forecast {
      get {
        return FForecast;
      }
      set {
        FForecast = value;
      }
    }

    public TimeSpan CycleHours {
      get {
        return FCycleHours;
      }
      set {
        FCycleHours = value;
      }
    }

    public int CycleDays {
      get {
        return FCycleDays;
      }
      set {
        FCycleDays = value;
      }
    }

    public DateTime LastResetAt {
      get {
        return FLastResetAt;
      }
      set {
        FLastResetAt = value;
      }
    }

    /// <summary>
    /// True only when Available exactly equals CycleHours. For example, 70:00 and 70:00 give true,
    /// while 69:59 against 70:00 gives false.
    /// </summary>
    public bool IsMaxAvailable {
      get {
        return (FAvailable == FCycleHours);
      }
    }

    /// <summary>
    /// Returns the dictionary itself rather than a copy, so changes made through it change this
    /// Recap's history directly, without going through AddHistoryItem.
    /// </summary>
    public IDictionary<DateTime,double> History
    {
      get {
        return FHistory;
      }
    }
  }
}
