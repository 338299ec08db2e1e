/*
 * The core audit calculator. It walks log segments across a reaudit range and accumulates driving,
 * on-duty, shift, local-log shift and unbroken-driving time against jurisdiction limits.
 * Initialize must run after construction, because it builds the accumulators in fixed slots 0 to 3
 * along with the unbroken-driving accumulator, the rest watcher and the reaudit range calculator.
 * CalcUsage takes the range, feeds each segment to the rest watcher and accumulators, and resets
 * at each rest found. Results are saved at the segment ending at Timestamp and restored after the
 * walk. Derived classes hook in through RestFound, SendSegmentToAccumulators,
 * CreateReauditRangeCalculator and the virtual getters.
 */
using System;

namespace PrireTo.Audit
{
	internal class TSpanningCalculator : TCalculatorBase, IDisposable
	{
		public virtual MetaClass GetMetaClass()
		{
			return PrireTo.Audit.TSpanningCalculator.MetaClass.fInstance;
		}
		
		
		protected override void CalcUsage()
		{
			base.CalcUsage();
			// The range must be known before the cursor can jump to its start and before
			// EndOfAuditRange gives a meaningful value.
			this.CalcFullReauditRange();
			this.FLogData.JumpTo = this.FFullReauditRangeStart;
			IRestTimelineBuilder restTimelines = TRestTimelineBuilderFactory.GetRestTimelineBuilder(this.FLogData, this.FJur);
			this.FAccumulators.Initialize();
			this.FRestwatcher.Initialize();
			this.FRestwatcher.EndOfAuditRange = this.EndOfAuditRange();
			restTimelines.BuildRestTimelines(this.EndOfAuditRange());
			this.FRestwatcher.ProcessPriorFullRest();
			if (this.FUnbrokenDrivingAccumulator != null)
				this.FUnbrokenDrivingAccumulator.Initialize();
			for (;;)
			{
				if (this.FLogData.Start >= this.EndOfAuditRange())
				{
					break;
				}
				if (this.FUnbrokenDrivingAccumulator != null)
					this.FUnbrokenDrivingAccumulator.ProcessSegment();
				this.FRestwatcher.ProcessSegment();
				if (this.FRestwatcher.AtEndOfSecondSleeperForASecondTime)
					this.FAccumulators.ReportAnyViolationsIfOutOfViol();
				// When a rest is found the cursor is not advanced here; RestFound moves it to the
				// watcher's restart point instead.
				if (this.FRestwatcher.Found)
				{
					this.RestFound();
					// Only a true full rest reports pending violations and rebuilds the rest
					// timelines from the new position.
					if (this.FRestwatcher.TrueFullRestFound)
					{
						this.FAccumulators.ReportAnyViolations();
						restTimelines.BuildRestTimelines(this.EndOfAuditRange());
						this.FRestwatcher.ProcessPriorFullRest();
					}
				}
				else
				{
					this.SendSegmentToAccumulators();
					// Results are saved at the segment ending exactly at Timestamp. Because the
					// walk continues to the end of range, RestoreSavedResults afterwards puts back
					// these saved values rather than the final ones.
					if (this.FLogData.Finish == this.Timestamp)
					{
						this.FAccumulators.SaveCurrentResults();
						if (this.FUnbrokenDrivingAccumulator != null)
							this.FUnbrokenDrivingAccumulator.SaveCurrentResults();
					}
					this.FLogData.Next();
				}
			}
			this.FAccumulators.RestoreSavedResults();
			if (this.FUnbrokenDrivingAccumulator != null)
				this.FUnbrokenDrivingAccumulator.RestoreSavedResults();
		}
		
		
		protected virtual void CreateReauditRangeCalculator()
		{
			this.FReauditRangeCalculator = new TStandardReauditRangeCalculator(this.FLogData, this.FJur, this.FViolationGateway);
		}
		
		
		/// <summary>
		/// RestType 2 selects the short-rest finder, 1 the split-rest watcher, and any other value
		/// the full-rest finder.
		/// </summary>
		protected virtual void CreateRestWatcher()
		{
			if (this.FJur.RestType == 2)
				this.FRestwatcher = new TShortRestFinder(this.FLogData, this.FJur, this.FViolationGateway);
			else if (this.FJur.RestType == 1)
				this.FRestwatcher = new TSplitRestWatcher(this.FLogData, this.FJur, this.FViolationGateway);
			else
				this.FRestwatcher = new TFullRestFinder(this.FLogData, this.FJur, this.FViolationGateway);
		}
		
		
		/// <summary>
		/// AuditMode 0 stops at the range target; any other mode runs to the range finish.
		/// </summary>
		protected int EndOfAuditRange()
		{
			if (this.AuditMode == 0)
				return this.FFullReauditRangeTarget;
			else
				return this.FFullReauditRangeFinish;
		}
		
		
		/// <summary>
		/// Zeroes all time gathered so far, moves the cursor to the restart point the watcher
		/// chose, then resets the watcher for the next span.
		/// </summary>
		protected virtual void RestFound()
		{
			this.FAccumulators.Zero();
			if (this.FUnbrokenDrivingAccumulator != null)
				this.FUnbrokenDrivingAccumulator.Zero();
			this.FLogData.JumpTo = this.FRestwatcher.RestartAt;
			this.FRestwatcher.Initialize();
		}
		
		
		/// <summary>
		/// Slot indices are the ones fixed by Initialize: 0 driving, 1 on duty, 2 shift, 3
		/// local-log shift.
		/// </summary>
		protected int GetAvailable(int slot)
		{
			return this.FAccumulators[slot].Available;
		}
		
		
		protected virtual int GetDrivingAvailable()
		{
			return this.GetAvailable(0);
		}
		
		
		protected virtual int GetDrivingUsed()
		{
			return this.GetUsed(0);
		}
		
		
		protected virtual int GetDrivingLimit()
		{
			return this.GetLimit(0);
		}
		
		
		protected virtual int GetOnDutyAvailable()
		{
			return this.GetAvailable(1);
		}
		
		
		protected virtual int GetOnDutyUsed()
		{
			return this.GetUsed(1);
		}
		
		
		protected virtual int GetOnDutyLimit()
		{
			return this.GetLimit(1);
		}
		
		
		/// <summary>
		/// Virtual so a derived class can adjust the available shift time, as the shift-extension
		/// calculator does.
		/// </summary>
		protected virtual int GetShiftAvailable()
		{
			return this.GetAvailable(2);
		}
		
		
		protected virtual int GetShiftUsed()
		{
			return this.GetUsed(2);
		}
		
		
		protected virtual int GetShiftLimit()
		{
			return this.GetLimit(2);
		}
		
		
		protected int GetUsed(int slot)
		{
			return this.FAccumulators[slot].Used;
		}
		
		
		protected int GetLimit(int slot)
		{
			return this.FAccumulators[slot].Limit;
		}
		
		
		protected bool JumpingBackToReaudit(int priorFinish)
		{
			return this.FLogData.Start < priorFinish;
		}
		
		
		/// <summary>
		/// Finds the start of the first segment after the nearest earlier rest of at least size,
		/// without moving the caller's position. The cursor is repositioned, stepped back off rest,
		/// searched backward, and stepped forward off that rest; its start is read before the saved
		/// position is restored.
		/// </summary>
		protected int MoveToEndOfPriorRestBySize(int size)
		{
			int oldJump = this.FLogData.Start;
			this.FLogData.JumpTo = 0;
			this.FLogData.Prior();
			this.FLogData.MoveOffRest( - 1);
			this.FLogData.FindPriorMinRest(size);
			this.FLogData.MoveOffRest(1);
			int result = this.FLogData.Start;
			this.FLogData.JumpTo = oldJump;
			return result;
		}
		
		
		protected virtual void SendSegmentToAccumulators()
		{
			this.FAccumulators.ProcessSegment();
		}
		
		/// <summary>
		/// Owned components are disposed only when disposing is true; the references are cleared in
		/// both cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (! this.disposed)
			{
				if (disposing)
				{
					this.Accumulators.Dispose();
					this.FUnbrokenDrivingAccumulator.Dispose();
					this.FRestwatcher.Dispose();
					this.FReauditRangeCalculator.Dispose();
				}
				this.FAccumulators = null;
				this.FUnbrokenDrivingAccumulator = null;
				this.FRestwatcher = null;
				this.FReauditRangeCalculator = null;
			}
		}
		
		public TSpanningCalculator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, aViolationGateway)
		{
			
		}
		
		public TSpanningCalculator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, curRuleType, aViolationGateway)
		{
			throw new Exception("Don't use this constructor (TSpanningCalculator).");
		}
		
		public TSpanningCalculator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			: base(aLogData, aJuris, aViolationGateway)
		{
			throw new Exception("Don't use this constructor (TSpanningCalculator).");
		}
		
		/// <summary>
		/// Must run before CalcUsage or any getter. A null accumulator takes slot 1, 2 or 3 when
		/// the on-duty limit is not positive or the shift or local-log limit equals 1296000, so
		/// slot indices never shift.
		/// </summary>
		public void Initialize(bool IsLocalLogJuris)
		{
			this.disposed = false;
			this.FAuditMode = 0;
			this.FAccumulators = new TTimeAccumulatorList();
			this.FAccumulators.OwnsObjects = true;
			this.FAccumulators.Add(new TDrivingAccumulator(this.FLogData, this.FJur, TViolationIndicator.Driving, this.FViolationGateway));
			if (this.FJur.MaxOnDutySize > 0)
				this.FAccumulators.Add(new TOnDutyAccumulator(this.FLogData, this.FJur, TViolationIndicator.OnDuty, this.FViolationGateway));
			else
				this.FAccumulators.Add(new TNullAccumulator(this.FLogData, this.FJur, TViolationIndicator.OnDuty, this.FViolationGateway));
			if (this.FJur.MaxShiftSize != 1296000)
				this.FAccumulators.Add(new TShiftAccumulator(this.FLogData, this.FJur, TViolationIndicator.Shift, this.FViolationGateway));
			else
				this.FAccumulators.Add(new TNullAccumulator(this.FLogData, this.FJur, TViolationIndicator.Shift, this.FViolationGateway));
			if (this.FJur.LocalLogMaxShiftHours != 1296000)
			{
				this.FAccumulators.Add(new TLocalLogShiftAccumulator(this.FLogData, this.FJur, TViolationIndicator.LocalLogShift, this.FViolationGateway));
				this.FAccumulators[3].Limit = this.FJur.LocalLogMaxShiftHours;
			}
			else
			{
				this.FAccumulators.Add(new TNullAccumulator(this.FLogData, this.FJur, TViolationIndicator.LocalLogShift, this.FViolationGateway));
				this.FAccumulators[3].Limit = 1296000;
			}
			this.FUnbrokenDrivingAccumulator = new TUnbrokenDrivingAccumulator(this.FLogData, this.FJur, TViolationIndicator.RestBreak, this.FViolationGateway);
			// Limits for slots 0 to 2 are set after all four slots exist; slot 3's limit was set
			// when it was added.
			this.FAccumulators[0].Limit = this.FJur.MaxDrivingSize;
			this.FAccumulators[1].Limit = this.FJur.MaxOnDutySize;
			this.FAccumulators[2].Limit = this.FJur.MaxShiftSize;
			this.CreateRestWatcher();
			this.CreateReauditRangeCalculator();
			// Set to int.MinValue, so any range end above that raises it on the first
			// CalcFullReauditRange.
			this.FAuditedThrough = -2147483648;
		}
		
		/// <summary>
		/// Timestamp must be set on the range calculator before Start, Finish and Target are read.
		/// AuditedThrough only moves forward: with AuditedThrough 500, an end of 400 leaves it at
		/// 500 and an end of 700 raises it to 700.
		/// </summary>
		public virtual void CalcFullReauditRange()
		{
			this.FReauditRangeCalculator.Timestamp = this.Timestamp;
			this.FFullReauditRangeStart = this.FReauditRangeCalculator.Start;
			this.FFullReauditRangeFinish = this.FReauditRangeCalculator.Finish;
			this.FFullReauditRangeTarget = this.FReauditRangeCalculator.Target;
			if (this.EndOfAuditRange() > this.FAuditedThrough)
				this.FAuditedThrough = this.EndOfAuditRange();
		}
		
		private int GetUnbrokenDrivingAvailable()
		{
			return this.FUnbrokenDrivingAccumulator.Available;
		}
		
		private int GetUnbrokenDrivingUsed()
		{
			return this.FUnbrokenDrivingAccumulator.Used;
		}
		
		private int GetUnbrokenDrivingLimit()
		{
			return this.FUnbrokenDrivingAccumulator.Limit;
		}
		
		public int AuditedThrough { get {
				return this.FAuditedThrough;
			}
			set {
				this.FAuditedThrough = value;
			}
		}
		
		public int AuditMode { get {
				return this.FAuditMode;
			}
			set {
				this.FAuditMode = value;
			}
		}
		
		public int DrivingAvailable { get {
				return this.GetDrivingAvailable();
			}
			}
		
		public int DrivingUsed { get {
				return this.GetDrivingUsed();
			}
			}
		
		public int DrivingLimit { get {
				return this.GetDrivingLimit();
			}
			}
		
		public int FullReauditRangeStart { get {
				return this.FFullReauditRangeStart;
			}
			set {
				this.FFullReauditRangeStart = value;
			}
		}
		
		public int OndutyAvailable { get {
				return this.GetOnDutyAvailable();
			}
			}
		
		public int OndutyUsed { get {
				return this.GetOnDutyUsed();
			}
			}
		
		public int OndutyLimit { get {
				return this.GetOnDutyLimit();
			}
			}
		
		public int ShiftAvailable { get {
				return this.GetShiftAvailable();
			}
			}
		
		public int ShiftUsed { get {
				return this.GetShiftUsed();
			}
			}
		
		public int ShiftLimit { get {
				return this.GetShiftLimit();
			}
			}
		
		public int UnbrokenDrivingAvailable { get {
				return this.GetUnbrokenDrivingAvailable();
			}
			}
		
		public int UnbrokenDrivingUsed { get {
				return this.GetUnbrokenDrivingUsed();
			}
			}
		
		public int UnbrokenDrivingLimit { get {
				return this.GetUnbrokenDrivingLimit();
			}
			}
		
		public int FullReauditRangeFinish { get {
				return this.FFullReauditRangeFinish;
			}
			}
		
		public TTimeAccumulatorList Accumulators { get {
				return this.FAccumulators;
			}
			}
		public TReauditRangeCalculatorBase ReauditRangeCalculator { get {
				return this.FReauditRangeCalculator;
			}
			}
		/// <summary>
		/// Slots 0 to 3 in the order built by Initialize.
		/// </summary>
		protected TTimeAccumulatorList FAccumulators;
		protected int FAuditedThrough;
		/// <summary>
		/// 0 ends the audit at the range target; other values end it at the range finish.
		/// </summary>
		protected int FAuditMode;
		protected int FFullReauditRangeFinish;
		protected int FFullReauditRangeStart;
		protected int FFullReauditRangeTarget;
		protected TReauditRangeCalculatorBase FReauditRangeCalculator;
		/// <summary>
		/// Chosen by CreateRestWatcher from the jurisdiction's RestType.
		/// </summary>
		protected TRestFinderBase FRestwatcher;
		protected TUnbrokenDrivingAccumulator FUnbrokenDrivingAccumulator;
		protected bool disposed;
		/// <summary>
		/// A single factory instance created in the static constructor. Derived calculators return
		/// their own MetaClass subclass from an overridden GetMetaClass, so callers can create the
		/// right type through the class reference.
		/// </summary>
		public class MetaClass : PrireTo.Audit.TCalculatorBase.MetaClass
		{
			internal static readonly TSpanningCalculator.MetaClass fInstance;
			
			
			public MetaClass()
				: base()
			{
				
			}
			
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TSpanningCalculator(aLogData, aJur, aViolationGateway);
			}
			
			
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TSpanningCalculator(aLogData, aJuris, aViolationGateway);
			}
			
			
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TSpanningCalculator(aLogData, aJur, curRuleType, aViolationGateway);
			}
			
			
			public static TSpanningCalculator.MetaClass Instance { get {
					return PrireTo.Audit.TSpanningCalculator.MetaClass.fInstance;
				}
				}
			/// <summary>
			/// Virtual so each derived MetaClass reports its own calculator type.
			/// </summary>
			public virtual System.Type ActualType { get {
					return typeof(TSpanningCalculator);
				}
				}
			static MetaClass()
			{
				fInstance = new PrireTo.Audit.TSpanningCalculator.MetaClass();
			}
		}
	}
}
