/*
 * Defines processors that walk a driver's duty-status log one segment at a time and add up the
 * time that counts toward a jurisdiction's limits. The accumulators derive from TTimeAccumulator
 * and mainly override AccumulatableTime, which picks the segments that count, and
 * ReportAnyViolations, which decides whether a tracked violation is handed on to base reporting.
 * The two finders derive from TSegmentProcessorBase and total runs of non-driving time.
 * TUnbrokenDrivingAccumulator owns a TBreakFinder and feeds it each segment after its own base
 * processing, then reports and restarts once the finder sees a long enough break. Each class has a
 * nested MetaClass singleton whose @new overloads forward to its constructors, so callers can
 * create a processor from a metaclass value.
 */
using System;

namespace PrireTo.Audit
{
	#region TShiftAccumulator : TTimeAccumulator

	/// <summary>
	/// Counts a segment only when it is not off duty, has no shift rest type, is not part of a full
	/// rest, and is not sleeper time at an oil field.
	/// </summary>
	internal class TShiftAccumulator: TTimeAccumulator
	{
		public override bool AccumulatableTime()
		{
			TShiftAccumulator n = this;
			bool d;
			int h = FLogData.DutyStatus;
			int i;
			// i is 1 only for off duty, so d starts true for every other status; each later check
			// can only turn it false.
			if (h != TDutyStatus.OffDuty) i = 0; else i = 1;
			d = i == 0;
			if (d) d = FLogData.ShiftRestType == TShiftRestType.None;
			if (d) d = !n.IsPartOfFullRest();
			// Sleeper time at an oil field is excluded even though sleeper time elsewhere passes
			// the earlier checks and counts.
			if (d) d = !(FLogData.DutyStatus == TDutyStatus.Sleeper && FLogData.AtOilField);

			return d;
		}

		/// <summary>
		/// When a violation was found, the log is moved to the violation start so ShiftExtended is
		/// read there, and tracking is cleared if the shift was extended at that point; base
		/// reporting then runs on whatever tracking is left.
		/// </summary>
		public override void ReportAnyViolations()
		{
			if (FViolationFound)
			{
				int d = FLogData.Start;
				FLogData.JumpTo = FViolationStart;
				if (FLogData.ShiftExtended) ClearViolationTracking();
				// Restores the position saved from FLogData.Start, so processing carries on at the
				// current segment after the check.
				FLogData.JumpTo = d;
			}
			base.ReportAnyViolations();
		}
		/// <summary>
		/// Returns the shared MetaClass singleton, so all instances of this class report the same
		/// metaclass object.
		/// </summary>
		public override TAuditClientObject.MetaClass GetMetaClass() {  return MetaClass.fInstance;  }

		public TShiftAccumulator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway):
			base(aLogData, aJur, aViolationGateway)
		{
		}

		public TShiftAccumulator(TLogData aLogData, TJurisdiction aJur, 
      TViolationIndicator curRuleType, TViolationGateway aViolationGateway):
			base(aLogData, aJur, curRuleType, aViolationGateway)
		{
		}
		public TShiftAccumulator(TLogData aLogData, TJurisdictions aJuris, 
      TViolationGateway aViolationGateway):
			base(aLogData, aJuris, aViolationGateway)
		{
		}

		public class MetaClass : TTimeAccumulator.MetaClass
		{
			internal static readonly TShiftAccumulator.MetaClass fInstance;

			public MetaClass()
			{
			}

			public static TShiftAccumulator.MetaClass Instance
			{
				get {  return fInstance;  }
			}

			public override Type ActualType
			{
				get {  return typeof(TShiftAccumulator);  }
			}
			static MetaClass()
			{
				fInstance = new TShiftAccumulator.MetaClass();
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TShiftAccumulator(aLogData, aJur, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur,  TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TShiftAccumulator(aLogData, aJur,  curRuleType, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TShiftAccumulator(aLogData, aJuris, aViolationGateway);
			}
		}
	}
	#endregion

	#region TDrivingAccumulator : TTimeAccumulator

	/// <summary>
	/// Counts only driving segments; every other duty status is ignored by the limit.
	/// </summary>
	internal class TDrivingAccumulator: TTimeAccumulator
	{
		public override bool AccumulatableTime()
		{
			return FLogData.DutyStatus == TDutyStatus.Driving;
		}
		public override TAuditClientObject.MetaClass GetMetaClass() {  return MetaClass.fInstance;  }

		public TDrivingAccumulator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway):
			base(aLogData, aJur, aViolationGateway)
		{
		}

		public TDrivingAccumulator(TLogData aLogData, TJurisdiction aJur,  
      TViolationIndicator curRuleType, TViolationGateway aViolationGateway):
			base(aLogData, aJur,  curRuleType, aViolationGateway)
		{
		}
		public TDrivingAccumulator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway):
			base(aLogData, aJuris, aViolationGateway)
		{
		}

		public class MetaClass : TTimeAccumulator.MetaClass
		{
			internal static readonly TDrivingAccumulator.MetaClass fInstance;

			public MetaClass()
			{
			}

			public static TDrivingAccumulator.MetaClass Instance
			{
				get {  return fInstance;  }
			}

			public override Type ActualType
			{
				get {  return typeof(TDrivingAccumulator);  }
			}
			static MetaClass()
			{
				fInstance = new TDrivingAccumulator.MetaClass();
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TDrivingAccumulator(aLogData, aJur, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur,  
        TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TDrivingAccumulator(aLogData, aJur,  curRuleType, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TDrivingAccumulator(aLogData, aJuris, aViolationGateway);
			}
		}
	}
	#endregion

	#region TPerDayDrivingAccumulator : TTimeAccumulator

	/// <summary>
	/// Adds up driving time against the jurisdiction's DrivingPerDay limit and, while a deferral is
	/// in effect, keeps a found violation aside instead of reporting it at once.
	/// </summary>
	internal class TPerDayDrivingAccumulator: TTimeAccumulator
	{
		/// <summary>
		/// Snapshot of a violation found while deferring; the next ReportAnyViolations either drops
		/// it, on NoDeferral, or sends it to the gateway as resolved, on DeferralShort.
		/// </summary>
		private TViolationDetail YesterdaysViolation;
  
 		/// <summary>
 		/// The only usable constructor: log data and gateway are passed as null, the rule type is
 		/// always DrivingPerDay whatever curRuleType holds, and Limit comes from
 		/// aJur.DrivingPerDay. Log data is supplied later through the LogData setter.
 		/// </summary>
 		public TPerDayDrivingAccumulator(TJurisdiction aJur, TViolationIndicator curRuleType):
			base(null, aJur, TViolationIndicator.DrivingPerDay, null)
		{
			TPerDayDrivingAccumulator d = this;
			d.Limit = aJur.DrivingPerDay;
		}
		public TPerDayDrivingAccumulator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway):
			base(aLogData, aJur, aViolationGateway)
		{
			throw new Exception("Don't use this constructor (TPerDayDrivingAccumulator)");
		}

		public TPerDayDrivingAccumulator(TLogData aLogData, TJurisdiction aJur,  
      TViolationIndicator curRuleType, TViolationGateway aViolationGateway):
			base(aLogData, aJur,  curRuleType, aViolationGateway)
		{
			throw new Exception("Don't use this constructor (TPerDayDrivingAccumulator)");
		}
		public TPerDayDrivingAccumulator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway):
			base(aLogData, aJuris, aViolationGateway)
		{
			throw new Exception("Don't use this constructor (TPerDayDrivingAccumulator)");
		}

		public override bool AccumulatableTime()
		{
			return FLogData.DutyStatus == TDutyStatus.Driving;
		}

		/// <summary>
		/// Handles the three cases of FDeferralResult: with no deferral it discards any held
		/// violation and zeroes without base reporting; with a short deferral it reports the held
		/// violation as resolved and then carries on; afterwards it either reports now or, while
		/// deferring, holds the current violation for the next call.
		/// </summary>
		public override void ReportAnyViolations()
		{
			TPerDayDrivingAccumulator i = this;
			object d;
			if (FDeferralResult == TDeferralResult.NoDeferral)
			{
				if (YesterdaysViolation != null)
				{
					d = YesterdaysViolation;
					// The field goes through an object local because a ref argument must match the
					// parameter type exactly; the result is cast back and stored.
					__Global.FreeAndNil(ref d);
					YesterdaysViolation = (TViolationDetail)d;
				}
				Zero();
				return;
			}
			if (FDeferralResult == TDeferralResult.DeferralShort)
			{
				if (YesterdaysViolation != null)
				{
					// The held violation's start, finish, time in violation (passed twice) and
					// time over limit go to the gateway, together with the jurisdiction's
					// DrivingPerDay and MinFullRestSize and the status Resolved.
					FViolationGateway.NoteViolation(FLogData.DriverCode, FJur.Name, FRuleType, 
						YesterdaysViolation.Start, YesterdaysViolation.Finish, 
						YesterdaysViolation.TimeInViolation, YesterdaysViolation.TimeInViolation, 
						YesterdaysViolation.TimeOverLimit, 0, i.Jurisdiction.DrivingPerDay,
            i.Jurisdiction.MinFullRestSize, TViolationStatus.Resolved);
				
          d = YesterdaysViolation;
					__Global.FreeAndNil(ref d);
					YesterdaysViolation = (TViolationDetail)d;
				}
			}
			// When not deferring, base reporting handles the current violation; when deferring, a
			// found violation is copied into YesterdaysViolation instead.
			if ( !FDeferring) base.ReportAnyViolations();
			else if (i.ViolationFound)
      {
        // Snapshot taken from the current tracking fields before ClearViolationTracking wipes
        // them, so the violation lives only in this object until the next call.
        YesterdaysViolation = new TViolationDetail();
        YesterdaysViolation.Start = i.ViolationStart;
        YesterdaysViolation.Finish = i.ViolationFinish;
        YesterdaysViolation.TimeInViolation = FTimeInViolation;
        YesterdaysViolation.TimeOverLimit = FTimeOverLimit;
        ClearViolationTracking();
      }
			// Zeroes the accumulated time in both the reporting and deferring paths, so each call
			// ends a counting period.
			Zero();
		}
		/// <summary>
		/// Base reset first, then the held violation is forgotten by dropping the reference,
		/// without going through FreeAndNil.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			YesterdaysViolation = null;
		}

		/// <summary>
		/// Write-only way to supply the log data that the constructor left null, routed through
		/// SetLogData.
		/// </summary>
		public TLogData LogData
		{
			set 
			{
				TPerDayDrivingAccumulator d = this;
				d.SetLogData(value);
			}
		}
		public override TAuditClientObject.MetaClass GetMetaClass() {  return MetaClass.fInstance;  }

		public class MetaClass : TTimeAccumulator.MetaClass
		{
			internal static readonly TPerDayDrivingAccumulator.MetaClass fInstance;

			public MetaClass()
			{
			}

			public static TPerDayDrivingAccumulator.MetaClass Instance
			{
				get {  return fInstance;  }
			}

			public override Type ActualType
			{
				get {  return typeof(TPerDayDrivingAccumulator);  }
			}
			static MetaClass()
			{
				fInstance = new TPerDayDrivingAccumulator.MetaClass();
			}

			public virtual object @new(TJurisdiction aJur, TViolationIndicator curRuleType)
			{
				return new TPerDayDrivingAccumulator(aJur, curRuleType);
			}

			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TPerDayDrivingAccumulator(aLogData, aJur, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur,  
        TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TPerDayDrivingAccumulator(aLogData, aJur,  curRuleType, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TPerDayDrivingAccumulator(aLogData, aJuris, aViolationGateway);
			}
		}
	}
	#endregion

	#region TNonDrivingFinder : TSegmentProcessorBase

	/// <summary>
	/// Totals a run of consecutive non-driving segments: off duty, sleeper, yard moves and on duty
	/// add their Length, and any other status sets the run back to zero.
	/// </summary>
	internal class TNonDrivingFinder: TSegmentProcessorBase
	{
		protected int FRequired;
		protected int FTotal;
		/// <summary>
		/// Found compares the current run with Required, for example Required 600 with off duty 300
		/// then on duty 400 gives 700 and Found is true; a driving segment in between would have
		/// reset the run to 0.
		/// </summary>
		protected bool GetFound() 
					{  return FTotal >= FRequired;  }

		/// <summary>
		/// Only clears the running total; Required is kept across runs.
		/// </summary>
		public override void Initialize() 
					{  FTotal = 0; }
		public override void ProcessSegment()
		{
			switch (FLogData.DutyStatus)
			{
				case TDutyStatus.OffDuty:
				case TDutyStatus.Sleeper:
				case TDutyStatus.YardMoves:
				case TDutyStatus.OnDuty:
					FTotal += FLogData.Length;
					return;
			}
			FTotal = 0;
		}
		public bool Found
		{
			get {  
				TNonDrivingFinder d = this;
				return d.GetFound();
			}
		}
		public int Required
		{
			get {  return FRequired;  }
			set {  FRequired = value;  }
		}

		public override TAuditClientObject.MetaClass GetMetaClass() {  return MetaClass.fInstance;  }

		public TNonDrivingFinder(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway):
			base(aLogData, aJuris, aViolationGateway)
		{
		}

		public TNonDrivingFinder(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway):
			base(aLogData, aJur, aViolationGateway)
		{
		}

		public TNonDrivingFinder(TLogData aLogData, TJurisdiction aJur, 
      TViolationIndicator curRuleType, TViolationGateway aViolationGateway):
			base(aLogData, aJur, curRuleType, aViolationGateway)
		{
		}

		public class MetaClass: TSegmentProcessorBase.MetaClass
		{
			internal static readonly TNonDrivingFinder.MetaClass fInstance;

			public MetaClass()
			{
			}
			public static TNonDrivingFinder.MetaClass Instance
			{
				get {  return fInstance;  }
			}

			public override Type ActualType
			{
				get {  return typeof(TNonDrivingFinder);  }
			}
			static MetaClass()
			{
				fInstance = new TNonDrivingFinder.MetaClass();
			}

			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TNonDrivingFinder(aLogData, aJuris, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TNonDrivingFinder(aLogData, aJur, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur, 
        TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TNonDrivingFinder(aLogData, aJur, curRuleType, aViolationGateway);
			}
		}
	}
	#endregion

	#region TBreakFinder : TSegmentProcessorBase

	/// <summary>
	/// Tracks rest runs for break checks: the current run length, the longest run seen, and
	/// IgnoreRest, which marks that the current run has already reached Required.
	/// </summary>
	internal class TBreakFinder: TSegmentProcessorBase
	{
		/// <summary>
		/// When set, on duty segments count as break time alongside off duty, sleeper and yard
		/// moves.
		/// </summary>
		private bool FAllowOnDutyBreaks;
		protected int FRequired;
		protected int FTotal;
		protected int FLongestBreak;
		protected bool FIgnoreRest;
		
		/// <summary>
		/// Required minus the longest run, floored at zero; Required 30 with a longest run of 20
		/// gives 10, and a longest run of 45 gives 0.
		/// </summary>
		private int GetRestDeficit()
		{
			int d = FRequired - FLongestBreak;
			if (d < 0) d = 0;
			return d;
		}
		protected bool GetFound() 
					{  return FTotal >= FRequired;  }

		/// <summary>
		/// Clears the run, the longest run and IgnoreRest together, so a new break search starts
		/// from nothing.
		/// </summary>
		public override void Initialize() 
		{  
			FTotal = 0; 
			FLongestBreak = 0;
			FIgnoreRest = false;
		}
		/// <summary>
		/// A break segment extends the run and may raise the longest; a non-break segment ends the
		/// run. If the ended run had reached Required, everything resets; otherwise only the run
		/// resets and LongestBreak keeps the best so far. Example: Required 30, rest 20, driving,
		/// rest 10 gives LongestBreak 20, run 10 and RestDeficit 10.
		/// </summary>
		public override void ProcessSegment()
		{
			TBreakFinder m = this;
			bool h;
			switch (FLogData.DutyStatus)
			{
				case TDutyStatus.OffDuty:
				case TDutyStatus.Sleeper:
				case TDutyStatus.YardMoves:
					h = true;
					break;
				default:
					h = m.AllowOnDutyBreaks && FLogData.DutyStatus == TDutyStatus.OnDuty;
					break;
			}
			if (h)
			{
				FTotal += FLogData.Length;
				if (FTotal > FLongestBreak) FLongestBreak = FTotal;
				// Once the run reaches Required, IgnoreRest is set and stays set for later break
				// segments of the same run.
				if (m.Found) FIgnoreRest = true;
			}
			else
			{
				// Any non-break segment clears IgnoreRest, whether or not the run had reached
				// Required.
				FIgnoreRest = false;
				if (m.Found) Initialize();
				else FTotal = 0;
			}
		}
		public bool Found
		{
			get 
			{  
				TBreakFinder d = this;
				return d.GetFound();
			}
		}
		public int Required
		{
			get {  return FRequired;  }
			set {  FRequired = value;  }
		}
		public bool AllowOnDutyBreaks
		{
			get {  return FAllowOnDutyBreaks;  }
			set {  FAllowOnDutyBreaks = value;  }
		}
		/// <summary>
		/// The setter lets a caller overwrite the longest run; Initialize sets it back to 0.
		/// </summary>
		public int LongestBreak
		{
			get {  return FLongestBreak;  }
			set {  FLongestBreak = value;  }
		}
		public int RestDeficit
		{
			get 
			{  
				TBreakFinder d = this;
				return d.GetRestDeficit();
			}
		}
    public bool IgnoreRest
    {
      get {  return FIgnoreRest;  }
    }

    public override TAuditClientObject.MetaClass GetMetaClass() {  return MetaClass.fInstance;  }

		public TBreakFinder(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway):
			base(aLogData, aJuris, aViolationGateway)
		{
		}

		public TBreakFinder(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway):
			base(aLogData, aJur, aViolationGateway)
		{
		}

		public TBreakFinder(TLogData aLogData, TJurisdiction aJur, 
      TViolationIndicator curRuleType, TViolationGateway aViolationGateway):
			base(aLogData, aJur, curRuleType, aViolationGateway)
		{
		}
		public class MetaClass : TSegmentProcessorBase.MetaClass
		{
			internal static readonly TBreakFinder.MetaClass fInstance;

			public MetaClass()
			{
			}

			public static TBreakFinder.MetaClass Instance
			{
				get {  return fInstance;  }
			}

			public override Type ActualType
			{
				get {  return typeof(TBreakFinder);  }
			}
			static MetaClass()
			{
				fInstance = new TBreakFinder.MetaClass();
			}

			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TBreakFinder(aLogData, aJuris, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TBreakFinder(aLogData, aJur, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur, 
        TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TBreakFinder(aLogData, aJur, curRuleType, aViolationGateway);
			}
		}
	}
	#endregion

	#region TLocalLogShiftAccumulator : TTimeAccumulator

	/// <summary>
	/// Follows whether the current shift still qualifies as a local log, meaning no driving and
	/// only off duty, sleeper or on duty statuses, and counts non-off-duty time outside full rest
	/// while it does.
	/// </summary>
	internal class TLocalLogShiftAccumulator: TTimeAccumulator
	{
		private bool FIgnoreViolations;
		private int FLocalLogUsed;
		private int FLocalLogLimit;
		protected int FurthestSeen;
		protected TBreakFinder FBreakFinder;
		protected bool FIsLocalLog;
		protected bool FHasDrivingInShift;
    protected bool FHasDrivingFlagSet;
    protected bool FInit;

		private void ProcessSegment()
		{
		}

		/// <summary>
		/// Only driving and on duty segments open or extend a violation: the first one records the
		/// start and the current rest deficit, and each one moves the finish to the segment end and
		/// sets the total time in violation to the current value.
		/// </summary>
		protected override void TrackViolation()
		{
			TLocalLogShiftAccumulator i = this;
			switch (FLogData.DutyStatus)
			{
				case TDutyStatus.Driving:
				case TDutyStatus.OnDuty:
					if ( !FViolationFound)
					{
						FViolationFound = true;
						FViolationStart = i.CalculateViolationStart();
						FViolationRestDeficit = FCurRestDeficit;
					}
					FTimeInViolation = i.CalculateTimeInViolation();
					FTotalTimeInViolation = FTimeInViolation;
					FViolationFinish = FLogData.Finish;
					break;
			}
			// Segments that end after the violation finish, such as rest following it, leave the
			// time over limit unchanged; the highest value seen is kept separately.
			if (FLogData.Finish <= FViolationFinish) FTimeOverLimit = i.Used - i.Limit;
			if (FTimeOverLimit > FHighestTimeOverLimit) FHighestTimeOverLimit = FTimeOverLimit;
			base.TrackViolation();
		}


		/// <summary>
		/// Reports a found violation only while the shift is still a local log, then clears
		/// tracking and restores the local-log flags whenever FInit is set.
		/// </summary>
		public override void ReportAnyViolations()
		{
			if (FViolationFound && FIsLocalLog)
			{
				int d = FLogData.Start;
				FLogData.JumpTo = FViolationStart;
					FLogData.JumpTo = d;
		
					base.ReportAnyViolations();
			}
			// A shift that has stopped being a local log always forces the reset below, so the
			// next shift starts as local again.
			if ( ! FIsLocalLog )
				FInit = true;

			if ( FInit )
			{
				ClearViolationTracking();
				FIsLocalLog = true;
				FHasDrivingInShift = false;
				FIgnoreViolations = false;
				FViolationFound = false;
			}
		}

		/// <summary>
		/// Resets the shift flags after base initialization, so a fresh shift starts as a local log
		/// with no driving and no violation.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
      FHasDrivingInShift = false;
			FIsLocalLog = true;
			FIgnoreViolations = false;
			FViolationFound = false;
		}

		/// <summary>
		/// Besides deciding whether the segment counts, this updates shift state: any driving
		/// segment, or a segment with HasSomeDriving, latches FHasDrivingInShift, which in turn
		/// latches FIsLocalLog false until a reset.
		/// </summary>
		public override bool AccumulatableTime()
		{
			TLocalLogShiftAccumulator cb = this;

      FHasDrivingInShift = (FHasDrivingInShift || (FLogData.DutyStatus == TDutyStatus.Driving)) || FLogData.HasSomeDriving;
      FHasDrivingFlagSet = FHasDrivingFlagSet || FLogData.HasSomeDriving;
			FIsLocalLog &= true;
			FIsLocalLog &= ( !FHasDrivingInShift);

			// Any status other than off duty, sleeper and on duty, for example driving or yard
			// moves, ends the local log at once.
			switch (FLogData.DutyStatus)
			{
				case TDutyStatus.OffDuty:
				case TDutyStatus.Sleeper:
				case TDutyStatus.OnDuty:
					break;
				default:
					FIsLocalLog = false;
					break;
			}
			int d = FLogData.DutyStatus;
			int y;
			if (d != TDutyStatus.OffDuty) y = 0; else y = 1;

			// FInit marks a full-rest segment or a non-local shift; ReportAnyViolations reads it
			// to decide on a reset.
			FInit = cb.IsPartOfFullRest() || !FIsLocalLog;

			// Counts every non-off-duty segment while FInit is false, so an on duty or sleeper
			// segment in a local shift outside full rest counts, but a driving segment never does
			// because it has already cleared FIsLocalLog.
			return (y == 0) && !FInit;
		}
		public bool IsLocalLog
		{
			get {  return FIsLocalLog;  }
		}
		public bool IgnoreViolations
		{
			get {  return FIgnoreViolations;  }
			set {  FIgnoreViolations = value;  }
		}
		public override TAuditClientObject.MetaClass GetMetaClass() {  return MetaClass.fInstance;  }
            
		public TLocalLogShiftAccumulator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway):
			base(aLogData, aJur, aViolationGateway)
		{
		}
		public TLocalLogShiftAccumulator(TLogData aLogData, TJurisdiction aJur, 
      TViolationIndicator curRuleType, TViolationGateway aViolationGateway):
			base(aLogData, aJur, curRuleType, aViolationGateway)
		{
		}
		public TLocalLogShiftAccumulator(TLogData aLogData, TJurisdictions aJuris, 
      TViolationGateway aViolationGateway):
			base(aLogData, aJuris, aViolationGateway)
		{
		}

		public class MetaClass : TTimeAccumulator.MetaClass
		{
			internal static readonly TLocalLogShiftAccumulator.MetaClass fInstance;

			public MetaClass()
			{
			}

			public static TLocalLogShiftAccumulator.MetaClass Instance
			{
				get {  return fInstance;  }
			}

			public override Type ActualType
			{
				get {  return typeof(TLocalLogShiftAccumulator);  }
			}
			static MetaClass()
			{
				fInstance = new TLocalLogShiftAccumulator.MetaClass();
			}

			public override object @new(TLogData aLogData, TJurisdiction aJur, 
        TViolationGateway aViolationGateway)
			{
				return new TLocalLogShiftAccumulator(aLogData, aJur, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur, 
        TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TLocalLogShiftAccumulator(aLogData, aJur, curRuleType, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdictions aJuris, 
        TViolationGateway aViolationGateway)
			{
				return new TLocalLogShiftAccumulator(aLogData, aJuris, aViolationGateway);
			}
		}
	}
	#endregion

	#region TUnbrokenDrivingAccumulator : TTimeAccumulator

	/// <summary>
	/// Measures driving without a qualifying break against MaxUnbrokenDrivingSize, restarting after
	/// each break its TBreakFinder finds, and keeps a separate local-log total used when deciding
	/// whether to report.
	/// </summary>
	internal class TUnbrokenDrivingAccumulator: TTimeAccumulator
	{
		private int FLocalLogUsed;
		private int FLocalLogLimit;
		protected int FurthestSeen;
		protected TBreakFinder FBreakFinder;

		/// <summary>
		/// A segment counts toward the local-log total when it is not off duty and not part of a
		/// full rest.
		/// </summary>
		private bool LocalLogAccumulatableTime()
		{
			TUnbrokenDrivingAccumulator m = this;
			bool d;
			int h = FLogData.DutyStatus;
			int i;
			if (h != TDutyStatus.OffDuty) i = 0; else i = 1;
			d = i == 0;
			if (d) d = !m.IsPartOfFullRest();

			return d;
		}
		/// <summary>
		/// Adds the segment's Length to FLocalLogUsed; Initialize sets it back to 0 after each
		/// break.
		/// </summary>
		private void LocalLogProcessSegment()
		{
			TUnbrokenDrivingAccumulator d = this;
			if (d.LocalLogAccumulatableTime()) FLocalLogUsed += FLogData.Length;
		}
		protected override int GetLimit()
		{
			return FJur.MaxUnbrokenDrivingSize;
		}
		/// <summary>
		/// The break finder shares the log data and gateway, gets the jurisdictions set cast with
		/// as (null if it is another type), and starts with MinBreakSize as the required break.
		/// </summary>
		public TUnbrokenDrivingAccumulator(TLogData aLogData, TJurisdiction aJur, 
      TViolationIndicator curRuleType, TViolationGateway aViolationGateway):
			base(aLogData, aJur,  curRuleType, aViolationGateway)
		{
			FBreakFinder = new TBreakFinder(aLogData, 
        aJur.Jurisdictions as TJurisdictions, aViolationGateway);
			FBreakFinder.Required = FJur.MinBreakSize;
			FurthestSeen = int.MinValue;
			FLocalLogLimit = aJur.LocalLogMaxShiftHours;
		}
		/// <summary>
		/// This and the next constructor throw after base construction; only the four-argument
		/// constructor builds a usable accumulator.
		/// </summary>
		public TUnbrokenDrivingAccumulator(TLogData aLogData, TJurisdiction aJur, 
      TViolationGateway aViolationGateway):
			base(aLogData, aJur, aViolationGateway)
		{
			throw new Exception("Don't use this constructor (TPerDayDrivingAccumulator)");
		}

		public TUnbrokenDrivingAccumulator(TLogData aLogData, TJurisdictions aJuris, 
      TViolationGateway aViolationGateway):
			base(aLogData, aJuris, aViolationGateway)
		{
			throw new Exception("Don't use this constructor (TPerDayDrivingAccumulator)");
		}

		/// <summary>
		/// Counts non-off-duty time outside full rest; while the finder's current rest run has
		/// already reached the required size, its sleeper and yard moves segments stop counting,
		/// and when on duty breaks are allowed only driving counts.
		/// </summary>
		public override bool AccumulatableTime()
		{
			TUnbrokenDrivingAccumulator s = this;
			bool d;
			int h = FLogData.DutyStatus;
			int i;
			if (h != TDutyStatus.OffDuty) i = 0; else i = 1;
			d = i == 0;
			if (d) d = !s.IsPartOfFullRest();
			if (d) d = !FBreakFinder.IgnoreRest || 
				(FLogData.DutyStatus != TDutyStatus.OffDuty &&
				FLogData.DutyStatus != TDutyStatus.Sleeper &&
				FLogData.DutyStatus != TDutyStatus.YardMoves);
			if(d && FBreakFinder.AllowOnDutyBreaks)
				d= FLogData.DutyStatus == TDutyStatus.Driving;
			return d;
		}

		/// <summary>
		/// The order matters: base processing runs first, the rest deficit is copied before the
		/// finder sees this segment, and only then is the finder fed.
		/// </summary>
		public override void ProcessSegment()
		{
			TUnbrokenDrivingAccumulator h = this;
			base.ProcessSegment();

			// Taken before FBreakFinder.ProcessSegment below, so the deficit reflects the segments
			// before the current one.
			FCurRestDeficit = FBreakFinder.RestDeficit;

			FBreakFinder.AllowOnDutyBreaks = FJur.AllowOnDutyBreaks;
			// While Used is at most ShortUnbrokenDrivingSize the shorter ShortBreakSize is enough,
			// for example Used 80 against 100; at Used 120 MinBreakSize is needed. The check is
			// skipped when the setting equals 1296000.
			if ((h.Used <= FJur.ShortUnbrokenDrivingSize) && 
				( !(FJur.ShortUnbrokenDrivingSize == 1296000)))
	      FBreakFinder.Required = FJur.ShortBreakSize;
			else FBreakFinder.Required = FJur.MinBreakSize;
			FBreakFinder.ProcessSegment();
				h.LocalLogProcessSegment();
			// A found break ends the unbroken run: violations are reported, then Initialize clears
			// the driving total and the local-log total for the next run.
			if (FBreakFinder.Found)
			{
				ReportAnyViolations();
				Initialize();
			}
		}
		/// <summary>
		/// Nothing is reported when the limit equals 1296000. If LocalLogMaxShiftHours differs from
		/// 1296000, it reports only when the span between the end of the prior minimum rest and the
		/// start of the next one exceeds that maximum, or when FLocalLogUsed does. Example: 100 to
		/// 900 against 720 reports; a span of 600 with 500 used does not.
		/// </summary>
		public override void ReportAnyViolations()
		{
			bool d = !(GetLimit() == 1296000);
			if (d && (FJur.LocalLogMaxShiftHours != 1296000))
			{
				int h = FLogData.FindEndOfPriorMinRest (10);
				int i = FLogData.FindBeginningOfNextMinRest (10);
				d = (i - h) > FJur.LocalLogMaxShiftHours;
				if ( !d) d = FLocalLogUsed > FJur.LocalLogMaxShiftHours;
			}

			if (d)
				base.ReportAnyViolations();
		}
		/// <summary>
		/// Resets the local-log total together with the base state after every break.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			FLocalLogUsed = 0;
		}

		public override TAuditClientObject.MetaClass GetMetaClass() {  return MetaClass.fInstance;  }

		public class MetaClass : TTimeAccumulator.MetaClass
		{
			internal static readonly TUnbrokenDrivingAccumulator.MetaClass fInstance;

			public MetaClass()
			{
			}

			public static TUnbrokenDrivingAccumulator.MetaClass Instance
			{
				get {  return fInstance;  }
			}

			public override Type ActualType
			{
				get {  return typeof(TUnbrokenDrivingAccumulator);  }
			}

			static MetaClass()
			{
				fInstance = new TUnbrokenDrivingAccumulator.MetaClass();
			}

			public override object @new(TLogData aLogData, TJurisdiction aJur, 
        TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TUnbrokenDrivingAccumulator(aLogData, aJur, curRuleType, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TUnbrokenDrivingAccumulator(aLogData, aJur, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TUnbrokenDrivingAccumulator(aLogData, aJuris, aViolationGateway);
			}
		}
	}
	#endregion

	#region TOnDutyAccumulator : TTimeAccumulator

	/// <summary>
	/// Counts on duty and driving segments; off duty, sleeper, yard moves and any other status are
	/// ignored.
	/// </summary>
	internal class TOnDutyAccumulator: TTimeAccumulator
	{
		public override bool AccumulatableTime()
		{
			switch (FLogData.DutyStatus)
			{
				case TDutyStatus.OnDuty:
				case TDutyStatus.Driving: 
					return true;
				default: 
					return false;
			}
		}
		public override TAuditClientObject.MetaClass GetMetaClass() {  return MetaClass.fInstance;  }

		public TOnDutyAccumulator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway):
			base(aLogData, aJur, aViolationGateway)
		{
		}
		public TOnDutyAccumulator(TLogData aLogData, TJurisdiction aJur, 
      TViolationIndicator curRuleType, TViolationGateway aViolationGateway):
			base(aLogData, aJur, curRuleType, aViolationGateway)
		{
		}
		public TOnDutyAccumulator(TLogData aLogData, TJurisdictions aJuris, 
      TViolationGateway aViolationGateway):
			base(aLogData, aJuris, aViolationGateway)
		{
		}

		public class MetaClass : TTimeAccumulator.MetaClass
		{
			internal static readonly TOnDutyAccumulator.MetaClass fInstance;

			public MetaClass()
			{
			}

			public static TOnDutyAccumulator.MetaClass Instance
			{
				get {  return fInstance;  }
			}

			public override Type ActualType
			{
				get {  return typeof(TOnDutyAccumulator);  }
			}
			static MetaClass()
			{
				fInstance = new TOnDutyAccumulator.MetaClass();
			}

			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TOnDutyAccumulator(aLogData, aJur, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur,  
        TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TOnDutyAccumulator(aLogData, aJur,  curRuleType, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TOnDutyAccumulator(aLogData, aJuris, aViolationGateway);
			}
		}
	}
	#endregion

	#region TMultiDayAccumulator : TOnDutyAccumulator

	/// <summary>
	/// On-duty accumulator whose violation tracking skips segments starting before
	/// MinViolationStart and keeps its own total time in violation.
	/// </summary>
	internal class TMultiDayAccumulator: TOnDutyAccumulator
	{
		protected int FMinViolationStart;

		/// <summary>
		/// The total is saved before base tracking and restored after it, so base changes are
		/// discarded; a driving segment then adds Used minus Limit capped at its Length, for
		/// example Used 660, Limit 600 and Length 30 add 30, while Used 610 adds 10.
		/// </summary>
		protected override void TrackViolation()
		{
			TMultiDayAccumulator i = this;
			int d = FTotalTimeInViolation;
			// Segments starting before FMinViolationStart never reach base tracking, so they
			// cannot open or extend a violation.
			if (FLogData.Start >= FMinViolationStart) base.TrackViolation();
			FTotalTimeInViolation = d;
			if (FLogData.DutyStatus == TDutyStatus.Driving)
			{
				int h = i.Used - i.Limit;
				if (h > FLogData.Length) h = FLogData.Length;
				FTotalTimeInViolation += h;
			}
		}

		public override void ReportAnyViolations()
		{
			base.ReportAnyViolations();
		}
		public override void ProcessSegment()
		{
			base.ProcessSegment();
		}

		/// <summary>
		/// Earliest segment start at which base violation tracking runs; set by the caller before
		/// processing.
		/// </summary>
		public int MinViolationStart
		{
			get {  return FMinViolationStart;  }
			set {  FMinViolationStart = value;  }
		}
		public override TAuditClientObject.MetaClass GetMetaClass() {  return MetaClass.fInstance;  }

		public TMultiDayAccumulator(TLogData aLogData, TJurisdiction aJur, 
      TViolationGateway aViolationGateway):
			base(aLogData, aJur, aViolationGateway)
		{
		}
		public TMultiDayAccumulator(TLogData aLogData, TJurisdiction aJur,  
      TViolationIndicator curRuleType, TViolationGateway aViolationGateway):
			base(aLogData, aJur,  curRuleType, aViolationGateway)
		{
		}
		public TMultiDayAccumulator(TLogData aLogData, TJurisdictions aJuris, 
      TViolationGateway aViolationGateway):
			base(aLogData, aJuris, aViolationGateway)
		{
		}

		public class MetaClass : TOnDutyAccumulator.MetaClass
		{
			internal static readonly TMultiDayAccumulator.MetaClass fInstance;

			public MetaClass()
			{
			}

			public static TMultiDayAccumulator.MetaClass Instance
			{
				get {  return fInstance;  }
			}

			public override Type ActualType
			{
				get {  return typeof(TMultiDayAccumulator);  }
			}
			static MetaClass()
			{
				fInstance = new TMultiDayAccumulator.MetaClass();
			}

			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TMultiDayAccumulator(aLogData, aJur, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdiction aJur,  
        TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TMultiDayAccumulator(aLogData, aJur,  curRuleType, aViolationGateway);
			}
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TMultiDayAccumulator(aLogData, aJuris, aViolationGateway);
			}
		}
	}
	#endregion



}
