/*
 * A spanning calculator for jurisdictions where a short rest can stand in for a full rest. As each
 * segment is fed, it gathers whether a violation occurred, with its start and finish. When the
 * rest watcher then finds a rest, BestShortRest scans forward from the prior full rest for a rest
 * run long enough to qualify. If one is found, it is recorded on the short-rest timeline and the
 * audit restarts from the full reaudit range start. FLatestTimeSeen stops a rest reached again
 * after that restart from triggering a second search, and CalcUsage clears this state and the
 * timeline before every run.
 */
namespace PrireTo.Audit
{
	internal class TShortRestSpanningCalculator : TSpanningCalculator
	{
		public override TSpanningCalculator.MetaClass GetMetaClass()
		{
			return PrireTo.Audit.TShortRestSpanningCalculator.MetaClass.fInstance;
		}
		
		
		protected virtual void AddShortRestUse(int shortRestTimestamp)
		{
			TMoment newMoment = new TMoment();
			newMoment.Timestamp = shortRestTimestamp;
			this.FLogData.ShortRestTimeline.Add(newMoment);
		}
		
		
		protected virtual bool AfterWorkingLimit(int workTime)
		{
			return workTime > this.FJur.MaxShortRestWorkSize;
		}
		
		
		protected virtual bool BeforeStartOfViolation()
		{
			return this.FLogData.Start <= this.FViolationStart;
		}
		
		
		/// <summary>
		/// Puts the cursor just after the prior full rest, then walks forward, summing the lengths
		/// of segments with duty status 0, 1 or 2 into a rest run. At each other segment, the run
		/// just ended is tested, and a qualifying run records that segment's start. The scan stops
		/// when a candidate is taken at or after the violation start, when work exceeds
		/// MaxShortRestWorkSize, or when the cursor reaches the violation finish. Returns
		/// int.MaxValue if nothing qualified. The cursor is restored either way.
		/// </summary>
		protected virtual int BestShortRest()
		{
			this.CalcMatchingShortRestSize();
			int oldJump = this.FLogData.Start;
			this.FLogData.FindPriorMinRest(this.FJur.MinFullRestSize);
			this.FLogData.MoveOffRest(1);
			int bestShortRest = int.MaxValue;
			int consecutiveRest = 0;
			int workTime = 0;
			bool done = false;
			bool inRun;
			while (! done)
			{
				switch (this.FLogData.DutyStatus)
				{
					case 0:
					case 1:
					case 2:
						inRun = true;
						break;
					
					default:
						inRun = false;
						break;
				}
				if (inRun)
					consecutiveRest = consecutiveRest + this.FLogData.Length;
				else
				{
					if (this.BestShortRestSoFar(consecutiveRest, bestShortRest))
					{
						bestShortRest = this.FLogData.Start;
						if (!this.BeforeStartOfViolation())
							done = true;
					}
					consecutiveRest = 0;
					workTime = workTime + this.FLogData.Length;
					if (this.AfterWorkingLimit(workTime))
						done = true;
				}
				if (this.PastEndOfViolation())
					done = true;
				this.FLogData.Next();
			}
			this.FLogData.JumpTo = oldJump;
			return bestShortRest;
		}
		
		
		/// <summary>
		/// A run qualifies when it is at least FMatchingShortRestSize and the lookback limit has
		/// not been reached. Before the violation start, each qualifying run replaces the previous
		/// best; after it, only the first one found is taken.
		/// </summary>
		protected virtual bool BestShortRestSoFar(int consecutiveRest, int aBestShortRest)
		{
			bool result = false;
			if (consecutiveRest >= this.FMatchingShortRestSize && !this.TooFrequentlyUsed())
				if (!this.BeforeStartOfViolation() ? aBestShortRest == int.MaxValue : true)
					result = true;
			return result;
		}
		
		
		/// <summary>
		/// The required short rest shrinks by however much the next total rest exceeds the full
		/// rest size. Example: MinFullRestSize 36000 and a total rest of 40000 give an excess of
		/// 4000 and a size of 32000. A total of 50000 gives 22000, which is raised to
		/// MinShortRestSize when that is larger, for example 28800.
		/// </summary>
		protected virtual void CalcMatchingShortRestSize()
		{
			int oldJump;
			int excessTime;
			int totalRest;
			int aTotalRest = 0;
			oldJump = this.FLogData.Start;
			this.FLogData.MoveOffRest( - 1);
			this.FLogData.FindNextTotalRest(this.FJur.MinFullRestSize, ref aTotalRest);
			totalRest = aTotalRest;
			excessTime = totalRest - this.FJur.MinFullRestSize;
			this.FMatchingShortRestSize = this.FJur.MinFullRestSize - excessTime;
			if (this.FMatchingShortRestSize < this.FJur.MinShortRestSize)
				this.FMatchingShortRestSize = this.FJur.MinShortRestSize;
			this.FLogData.JumpTo = oldJump;
		}
		
		
		/// <summary>
		/// State is reset before base.CalcUsage so that an earlier run cannot mark rests as already
		/// seen or count old short-rest uses.
		/// </summary>
		protected override void CalcUsage()
		{
			this.FViolationFound = false;
			this.FLatestTimeSeen = int.MinValue;
			this.FLogData.ShortRestTimeline.Clear();
			base.CalcUsage();
		}
		
		
		protected override void CreateReauditRangeCalculator()
		{
			this.FReauditRangeCalculator = new TShortRestReauditRangeCalculator(this.FLogData, this.FJur, this.FViolationGateway);
		}
		
		
		protected override void RestFound()
		{
			// A finish at or before the latest one seen means the audit has rewound and this rest
			// was already handled.
			bool beenResetMeanwhile = this.FLogData.Finish <= this.FLatestTimeSeen;
			int bestShortRest = int.MaxValue;
			if (!beenResetMeanwhile)
			{
				this.FLatestTimeSeen = this.FLogData.Finish;
				if (this.FViolationFound)
					bestShortRest = this.BestShortRest();
			}
			if (bestShortRest != int.MaxValue)
			{
				this.AddShortRestUse(bestShortRest);
				// Setting RestartAt before base.RestFound makes the base jump back to the full
				// reaudit range start, so the span is recomputed with the short rest now on the
				// timeline.
				this.FRestwatcher.RestartAt = this.FFullReauditRangeStart;
				this.FAccumulators.Initialize();
			}
			base.RestFound();
			// Cleared after every rest, so a violation triggers a search only at the next rest.
			this.FViolationFound = false;
		}
		
		
		protected virtual bool PastEndOfViolation()
		{
			return this.FLogData.Start >= this.FViolationFinish;
		}
		
		
		protected override void SendSegmentToAccumulators()
		{
			base.SendSegmentToAccumulators();
			// The flag and times are passed by ref and updated from the accumulators after each
			// segment.
			this.FAccumulators.GatherViolationStats(ref this.FViolationFound, ref this.FViolationStart, ref this.FViolationFinish);
		}
		
		
		/// <summary>
		/// Counts short-rest moments walking back from the current start to cycleStart, which is
		/// the log start for the current timestamp moved back by ShortRestLookbackLogCount minus
		/// one cDate steps. Example: a lookback count of 3 moves back two steps, and with
		/// MaxShortRestLookbackUses 2, two recorded uses in that window return true.
		/// </summary>
		protected virtual bool TooFrequentlyUsed()
		{
			int cycleStart = __Global.GetLogStartForTimestamp(this.FLogData.Start, this.FLogData.LogStartTime) - (this.FJur.ShortRestLookbackLogCount - 1) * TAuditGlobal.cDate;
			this.FLogData.ShortRestTimeline.MoveOnOrBefore(this.FLogData.Start);
			int failureCount = 0;
			while (this.FLogData.ShortRestTimeline.Timestamp >= cycleStart)
			{
				failureCount++;
				this.FLogData.ShortRestTimeline.Prior();
			}
			return failureCount >= this.FJur.MaxShortRestLookbackUses;
		}
		
		
		public int ViolationFinish { get {
				return this.FViolationFinish;
			}
			}
		public int ViolationStart { get {
				return this.FViolationStart;
			}
			}
		
		public TShortRestSpanningCalculator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, aViolationGateway)
		{
			
		}
		
		public TShortRestSpanningCalculator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, curRuleType, aViolationGateway)
		{
			
		}
		
		public TShortRestSpanningCalculator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			: base(aLogData, aJuris, aViolationGateway)
		{
			
		}
		/// <summary>
		/// Finish of the latest rest handled; set to int.MinValue by CalcUsage.
		/// </summary>
		protected int FLatestTimeSeen;
		protected int FMatchingShortRestSize;
		protected int FViolationFinish;
		protected bool FViolationFound;
		protected int FViolationStart;
		public class MetaClass : PrireTo.Audit.TSpanningCalculator.MetaClass
		{
			internal static readonly TShortRestSpanningCalculator.MetaClass fInstance;
			
			
			public MetaClass()
				: base()
			{
				
			}
			
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TShortRestSpanningCalculator(aLogData, aJur, aViolationGateway);
			}
			
			
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TShortRestSpanningCalculator(aLogData, aJur, curRuleType, aViolationGateway);
			}
			
			
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TShortRestSpanningCalculator(aLogData, aJuris, aViolationGateway);
			}
			
			
			public static TShortRestSpanningCalculator.MetaClass Instance { get {
					return PrireTo.Audit.TShortRestSpanningCalculator.MetaClass.fInstance;
				}
				}
			public override System.Type ActualType { get {
					return typeof(TShortRestSpanningCalculator);
				}
				}
			static MetaClass()
			{
				fInstance = new PrireTo.Audit.TShortRestSpanningCalculator.MetaClass();
			}
		}
	}
}
