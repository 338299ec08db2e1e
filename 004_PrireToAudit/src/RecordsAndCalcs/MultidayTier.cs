using System;
using System.Linq;
using System.Runtime.CompilerServices;
using PrireTo.Audit;
using PrireTo.Tools;

namespace PrireTo.Audit
{
    #region TMultidayTier

    ///summary>Calculator for a single multiday tier, such as 60hrs in 8 days or 70hrs in 7 days.</summary>
    internal class TMultidayTier : TCalculatorBase
    {
        #region Fields
        ///summary>
        ///internal variable
        ///</summary>
        protected bool FAccurateButSlow;

        ///summary>
        ///Hours left.
        ///</summary>
        protected int FAvailable;
        
        ///summary>
        ///internal variable
        ///</summary>
        protected bool FBigTimeOverTheLimit;
        
        ///summary>
        ///hours of rest at the most recent reset
        ///</summary>
        protected int FConsecutiveRest;
        
        ///summary>
        ///list of the objects we got the details from
        ///</summary>
        protected TDateTimeList FDateTimeList;
        
        ///summary>
        ///internal variable
        ///</summary>
        protected bool FDisqualified;
        
        ///summary>
        ///internal variable
        ///</summary>
        protected int FLastResetAt;
        
        ///summary>
        ///latest information about the timestamp of the last rest period
        ///</summary>
        protected int FTimeOfLastReset;
        
        ///summary>
        ///internal variable
        ///</summary>
        protected int FMidRestFinishPos;
        
        ///summary>
        ///internal variable
        ///</summary>
        protected bool FMidRestFound;

        ///summary>
        ///internal variable
        ///</summary>
        protected int FMidRestSize;

        ///summary>
        ///internal variable
        ///</summary>
        protected int FMidRestStartPos;
        
        ///summary>
        ///The part of this tier that does the accumulation.
        ///</summary>
        protected TMultiDayAccumulator FMultidayAccumulator;
        
        ///summary>
        ///internal variable
        ///</summary>
        protected TMultidayResetCheckerBase FMultidayResetChecker;
        
        ///summary>
        ///(write-only)
        ///</summary>
        protected TMultiDayDetailsEvent FOnMultidayDetails;
        
        ///summary>
        ///beginning of the multiday analysis
        ///</summary>
        protected int FStart;
        
        ///summary>
        ///(internal)
        ///</summary>
        protected int FTierSlot;
        
        ///summary>
        ///Hours used.
        ///</summary>
        protected int FUsed;
        #endregion
        #region privates
        /// <summary>
        /// Must run before ClearOnReset in each pass, because the reset tests read FConsecutiveRest
        /// as updated here.
        /// </summary>
        protected void AccumulateRest()
        {
            switch (FLogData.DutyStatus)
            {
                case 0:
                case 1:
                case 2:
                    FConsecutiveRest = FConsecutiveRest + FLogData.Length;
                    // Mid rest time grows only for segments lying wholly inside [FMidRestStartPos,
                    // FMidRestFinishPos].
                    if (UsingMidrests() && FLogData.Start >= FMidRestStartPos && FLogData.Finish <= FMidRestFinishPos)
                        FMidRestSize = FMidRestSize + FLogData.Length;
                    break;
                default:
                    // Only segments in the last cDate before Timestamp update the over-limit flag.
                    // The flag is taken before ProcessSegment handles this segment.
                    if (FLogData.Start >= Timestamp - TAuditGlobal.cDate)
                        FBigTimeOverTheLimit = FMultidayAccumulator.Used > FMultidayAccumulator.Limit;
                    // Any segment with a status other than 0–2 breaks both the consecutive rest
                    // and the mid rest.
                    FMidRestSize = 0;
                    FConsecutiveRest = 0;
                    break;
            }
        }

        ///summary>
        ///Actually calculates the hours available and hours used for the given objLogData, within the jurisdiction represented by objJur.
        ///</summary>
        protected override void CalcUsage()
        {
            TMultidayTier self = this;
            int lastDayUsage;
            int curDayUsage;
            int prevDayUsage;
            int rest_balance;
            float dayUsageDisp;
            // Order matters: Initialize computes FStart, which SetupAnchors and the JumpTo both
            // need.
            base.CalcUsage();
            self.Initialize();
            self.SetupAnchors();
            FLogData.JumpTo = FStart;

            FMultidayAccumulator.MinViolationStart = self.Timestamp - TAuditGlobal.cDate;  // insure that MinViolationStart is set to a multiday that includes the prior one

            lastDayUsage = 0;
            // Int32.MinValue means not yet found. Only the first matching history entry sets it,
            // and if none does it becomes 0 after the loop.
            rest_balance = Int32.MinValue;   //  rest required after reset
            FDateTimeList.Clear();
            while (!(FLogData.Finish > self.Timestamp))  //  <= is not good enough: it missed 1 sec of violation
            {
                self.AccumulateRest();
                // Taken before ClearOnReset, so a reset on this segment cannot zero usage that
                // came before it.
                curDayUsage = FMultidayAccumulator.Used - lastDayUsage;
                self.ClearOnReset();

                //  rest_balance_left = hours of rest in following multiday
                int randVar = FDateTimeList.Count - 1;
                // Searches only entries added during this run, since the list was cleared above.
                // Data holds hours and is converted with c1hr.
                for (int X = 0; X <= randVar; X++)
                {
                    if(rest_balance == Int32.MinValue && FDateTimeList[X].EsTimestamp == self.Timestamp - self.Jurisdiction.MultidayDaysSize)
                        rest_balance = __Global.Round(__Global.StrToFloat(FDateTimeList[X].Data) * TAuditGlobal.c1hr);
                }

                // A reset no older than MultidayDaysSize - cDate cancels the balance. For a
                // 7-cDate period, that means within the last 6 cDate.
                if (FLastResetAt >= self.Timestamp - (self.Jurisdiction.MultidayDaysSize - TAuditGlobal.cDate))
                    rest_balance = 0;  //  sufficient rest in progress (so, far) so no consequence from it!

                //  reset, clear inherited usage, FOR NEXT DAY
                if (FLastResetAt == FLogData.Finish)
                    lastDayUsage = 0;

                // At each log-day boundary other than FStart, the day just ended is recorded.
                if (FLogData.AtStartOfLog && FLogData.Start != FStart)
                {  //  we always create 'yesterday's value even if a reset occurs at midnight
                    // After a recent reset, the pre-reset curDayUsage is used, so a reset on this
                    // very segment does not store the day as zero.
                    if(FLastResetAt > FLogData.Start - TAuditGlobal.cDate) 
                        prevDayUsage = curDayUsage;
                    else
                        prevDayUsage = FMultidayAccumulator.Used - lastDayUsage;
                    // Stored as hours in text, dated one cDate before the boundary.
                    FDateTimeList.Insert(__Global.TimestampEsToSys(FLogData.Start - TAuditGlobal.cDate), __Global.FloatToStr((float)(prevDayUsage / 3600.0)));
                    // Becomes the baseline for the next day's usage.
                    lastDayUsage = FMultidayAccumulator.Used;
                }
                // This comes after the day bookkeeping, so a segment starting at a boundary counts
                // toward the new day.
                FMultidayAccumulator.ProcessSegment();
                self.CheckForMidrest();

                FLogData.Next();
            }
            // The final partial day uses %4.2f, while earlier entries use FloatToStr, so the Data
            // strings can differ in format.
            dayUsageDisp = (float)((FMultidayAccumulator.Used - lastDayUsage) / 3600.0);
            FDateTimeList.Insert(__Global.TimestampEsToSys(FLogData.Start - TAuditGlobal.cDate), __Global.Format("%4.2f", dayUsageDisp)); //  last 24 hours before log end: dayUsageDisp
            
            // A missed mid rest reports usage as the full limit, which makes Available 0.
            if (FDisqualified)
                FUsed = FMultidayAccumulator.Limit;
            else
                FUsed = FMultidayAccumulator.Used;

            // Can go negative when usage exceeds the limit without disqualification.
            FAvailable = FMultidayAccumulator.Limit - FUsed;
            if (rest_balance == Int32.MinValue)  //  no multiday period in progress
                rest_balance = 0;
            // Times are sent in hours. The period length is in whole cDate units. The fourth value
            // is Available plus the rest balance.
            if (FOnMultidayDetails != null)
                FOnMultidayDetails(FLogData.DriverCode,
                    __Global.TimestampEsToSys(self.Timestamp),
                    FJur.Name, FTierSlot,
                    (float)(FMultidayAccumulator.Available / 3600.0), (float)(FMultidayAccumulator.Used / 3600.0), dayUsageDisp, (float)((FMultidayAccumulator.Available + rest_balance) / 3600.0),
                    (float)(FMultidayAccumulator.Limit / 3600.0), FJur.MultidayDaysSize / TAuditGlobal.cDate, FDateTimeList, __Global.TimestampEsToSys(FTimeOfLastReset));
        }

        protected void CheckForMidrest()
        {
            TMultidayTier self = this;
            if (self.UsingMidrests())
            {
                // Once set, FMidRestFound stays true until the next Initialize.
                if (FLogData.Start >= FMidRestStartPos && FLogData.Finish <= FMidRestFinishPos && FMidRestSize >= FJur.MidRestSize) FMidRestFound = true;
                // The tier is disqualified once a segment starts at or after the window end with
                // no mid rest found.
                if (FLogData.Start >= FMidRestFinishPos && !FMidRestFound) FDisqualified = true;
            }
        }

        ///summary>
        ///Resets internal accumulators based on the drivers log history.
        ///The jurisdiction can also instruct the accumulators to allow
        ///a program-defined reset to clear the accumulators if parameters
        ///are met.
        ///</summary>
        protected void ClearOnReset()
        {
            TMultidayTier self = this;
            bool resetOk = false;

            // A reset size of zero or less disables every reset, the short one included.
            if (FJur.MultidayResetSize > 0)
            {
                if (self.ShortResetAllowed())
                    resetOk = true;
                // FAccurateButSlow is set true in the constructor and not changed in this class.
                // The other two branches apply only if a subclass clears it.
                if (!resetOk && FConsecutiveRest >= FJur.MultidayResetSize)
                    if (FAccurateButSlow)
                    {
                        FMultidayResetChecker.MarkEndOfReset(FLogData.Finish);
                        resetOk = FMultidayResetChecker.ResetAllowed;
                    }
                    else
                    if (FJur.MultidayResetIfOver)
                        resetOk = true;  // then multiday resets are ok (Australia and Canada Short)
                    else
                    if (!FBigTimeOverTheLimit)
                        resetOk = true;  // Then it's ok to reset

                if (resetOk)
                {
                    // FConsecutiveRest includes the current segment, so this is the finish of the
                    // segment that completed the reset.
                    FLastResetAt = FLogData.Finish;   // we last reset at this time (note that we include the reset rest time in our call)
                    // For a 40h rest ending at F with a 36h reset size: F - 40h + 36h = F - 4h.
                    // That is the moment the rest reached the reset size.
                    FTimeOfLastReset = FLastResetAt - FConsecutiveRest + FJur.MultidayResetSize; // time when this reset started
                    FMultidayAccumulator.Zero();   // now zero our accumulator
                }
            }
        }

        protected void Initialize()
        {
            TMultidayTier self = this;
            // Written into the shared jurisdiction before MultidayHours and the other multiday
            // values are read below.
            FJur.MultidayTierIndex = FTierSlot;
            FMultidayAccumulator.Limit = FJur.MultidayHours;
            FConsecutiveRest = 0;
            FMidRestFound = false;
            FMidRestSize = 0;
            // Starts the period MultidayDaysSize - cDate before Timestamp, snapped to a log-day
            // start.
            FStart = __Global.GetLogStartForTimestamp(self.Timestamp - (FJur.MultidayDaysSize - TAuditGlobal.cDate), FLogData.LogStartTime);
            if (__Global.GetLogStartForTimestamp(self.Timestamp, FLogData.LogStartTime) == self.Timestamp)
                FStart = FStart - TAuditGlobal.cDate;  //  asking with timestamp of log end, for 7 day multiday, we should return the previous 6! days!, so we're looking in == yesterday

            FMultidayAccumulator.Initialize();

            FDisqualified = false;
            // The range is left open-ended from FStart.
            FMultidayResetChecker.CalculateAffectedRange(FStart, Int32.MaxValue);
        }

        protected void SetupAnchors()
        {
            TMultidayTier self = this;
            // This removes every anchor on this TLogData, including any inserted by other
            // checkers.
            FLogData.AnchorTimeline.Clear();  //  needed to remove previous values used by earlier jurisdictions
            FLogData.AnchorTimeline.QuickInsert(FStart);  // decides whether to cut intervening time slivers
            if (self.UsingMidrests())
            {
                // The mid rest hours are offsets from FStart. Edge anchors are added only when
                // they fall strictly after FStart or before Timestamp.
                FMidRestStartPos = FStart + FJur.MidRestStartHour;
                FMidRestFinishPos = FStart + FJur.MidRestFinishHour;
                if (FMidRestStartPos > FStart) FLogData.AnchorTimeline.QuickInsert(FMidRestStartPos);
                if (FMidRestFinishPos < self.Timestamp) FLogData.AnchorTimeline.QuickInsert(FMidRestFinishPos);
            }
            FLogData.AnchorTimeline.QuickInsert(self.Timestamp);
        }

        protected bool ShortResetAllowed()
        {
            TMultidayTier self = this;
            int fDate;
            int searchLimit;
            bool allowed = false;
            // Applies only when the shorter size differs from the normal size and the current rest
            // has reached it.
            if (FJur.MultidayResetSize != FJur.MultidayShorterResetSize && FConsecutiveRest >= FJur.MultidayShorterResetSize)
            {
                fDate = FLogData.Finish;
                searchLimit = self.FindStartOfCurrentRest(FJur.MultidayResetSize);
                // This moves JurisdictionTimeline's position and does not restore it.
                FLogData.JurisdictionTimeline.MoveOnOrBefore(fDate);
                // Allowed when the latest jurisdiction entry at or before this finish falls within
                // the current rest.
                if (FLogData.JurisdictionTimeline.Timestamp >= searchLimit)
                    allowed = true;
            }
            return allowed;
        }

        protected bool UsingMidrests()
        {
            return FJur.MidRestSize > 0;
        }

        protected int FindStartOfCurrentRest(int maxLookback)
        {
            int currentPos;
            int currentFinish;
            int result;
            bool completed;
            currentPos = FLogData.Start;
            currentFinish = FLogData.Finish;
            completed = false;
            // Walks back over consecutive status 0–2 segments. It stops once the span reaches
            // maxLookback or the log-start sentinel.
            while ((!completed) && ((FLogData.DutyStatus == 0) || (FLogData.DutyStatus == 1) || (FLogData.DutyStatus == 2)))
            {
                if (__Global.EsTimestampDiff(FLogData.Start, currentFinish) >= maxLookback)
                    completed = true;
                if (FLogData.Start <= Int32.MinValue)
                    completed = true;
                if (!completed) FLogData.Prior();
            }
            // If the walk stepped onto a non-rest segment, it steps forward again. A non-rest
            // entry segment returns its own start.
            if (FLogData.Start != currentPos && !((FLogData.DutyStatus == 0) || (FLogData.DutyStatus == 1) || (FLogData.DutyStatus == 2)))
                FLogData.Next();
            result = FLogData.Start;
            FLogData.JumpTo = currentPos;
            return result;
        }

        ///summary>
        ///Normal jurisdictional requirement for the number of hours in the given past multiday period.
        ///</summary>
        protected int GetLimit()
        {
            TMultidayTier self = this;
            return self.MultidayAccumulator.Limit;
        }

        #endregion privates

        #region Constructors
        public TMultidayTier(TLogData aLogData, TJurisdiction aJur, int curTierSlot, TViolationGateway aViolationGateway) : base(aLogData, aJur, aViolationGateway)
        {
            FTierSlot = curTierSlot;
            FAvailable = 0;
            FUsed = 0;
            FLastResetAt = Int32.MinValue;
            FTimeOfLastReset = Int32.MinValue;
            // Both helpers are built on the same FLogData as this tier.
            FMultidayAccumulator = new TMultiDayAccumulator(FLogData, aJur, TViolationIndicator.Multiday, aViolationGateway);
            FMultidayResetChecker = TMultidayResetCheckerFactory.GetInstance(FLogData, aJur, aViolationGateway);
            FDateTimeList = new TDateTimeList();
            FDateTimeList.OwnsObjects = true;
            FBigTimeOverTheLimit = false;
            FAccurateButSlow = true;
        }
        ///summary>
        ///Creates a multiday tier calculator that's linked to log data and a specific jurisdiction, for a specific violation ID.
        ///</summary>
        ///param name="aLogData: TLogData">
        ///log data to apply the jurisdiction to.
        ///</param>
        ///param name="aJur: TJurisdiction">
        ///jurisdiction to apply to the log data.
        ///</param>
        ///param name="curRuleType: string">
        ///id for the violation that we're looking for, e.g. 'Multiday'.
        ///</param>
        ///<returns>
        ///An instance of this class.
        ///</returns>
        public TMultidayTier (TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway) : base(aLogData, aJur, curRuleType, aViolationGateway) => throw new Exception("Don't use this constructor (TMultidayTier).");
        ///summary>
        ///Creates a multiday tier calculator that's linked to log data and a specific jurisdiction, for the 'Multiday' violation ID.
        ///</summary>
        ///param name="aLogData: TLogData">
        ///log data to apply the jurisdiction to.
        ///</param>
        ///param name="aJur: TJurisdiction">
        ///jurisdiction to apply to the log data.
        ///</param>
        ///<returns>
        ///An instance of this class.
        ///</returns>
        public TMultidayTier (TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway) : base(aLogData, aJur, aViolationGateway) => throw new Exception("Don't use this constructor (TMultidayTier).");
        ///summary>
        ///Creates a multiday tier calculator that's linked to log data and a jurisdiction container,
        /// for the 'Multiday' violation ID.
        ///</summary>
        ///param name="aLogData: TLogData">
        ///log data to apply a jurisdiction to.
        ///</param>
        ///param name="aJuris: TJurisdictions">
        ///jurisdiction container of jurisdictions to apply to the log data.
        ///</param>
        ///<returns>
        ///An instance of this class.
        ///</returns>
        public TMultidayTier (TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway) : base(aLogData, aJuris, aViolationGateway) => throw new Exception("Don't use this constructor (TMultidayTier).");

        #endregion

        #region Properties
        
        ///summary>Hours left.</summary>
        public int Available => FAvailable;

        ///summary>latest time of reset.</summary>
        public int LastResetAt
        { 
            get => FLastResetAt;
            set => FLastResetAt = value;
        }

        ///summary>latest information about the timestamp of the last rest period </summary>
        public int TimeOfLastReset
        { 
            get => FTimeOfLastReset;
            set => FTimeOfLastReset = value;
        }

        ///summary>Hours used.</summary>
        public int Used => FUsed;

        ///summary>(write-only)</summary>
        public TMultiDayDetailsEvent OnMultidayDetails
        { 
            get => FOnMultidayDetails;
            set => FOnMultidayDetails = value;
        }
        
        ///summary>
        ///(public)
        ///</summary>
        public TMultiDayAccumulator MultidayAccumulator => FMultidayAccumulator;

        ///summary>
        ///parent class property
        ///</summary>
        public int Start => FStart;


        ///summary>Normal jurisdictional requirement for the number of hours in the given past multiday period.</summary>
        public int Limit  { get => this.GetLimit(); }
        #endregion
        
        #region Class Creator
        public new virtual MetaClass GetMetaClass() => MetaClass.fInstance;
        public new class MetaClass : TCalculatorBase.MetaClass
        {
            internal readonly static TMultidayTier.MetaClass fInstance;
            public MetaClass() {
            }
            public static TMultidayTier.MetaClass Instance { get => fInstance; }
            public virtual Type ActualType => typeof(TMultidayTier);
            static MetaClass() => fInstance = new TMultidayTier.MetaClass();
            /// <summary>
            /// Only this overload builds a usable tier. The other three reach constructors that
            /// always throw.
            /// </summary>
            public object @new(TLogData aLogData, TJurisdiction aJur, int curTierSlot, TViolationGateway aViolationGateway) => new TMultidayTier(aLogData, aJur, curTierSlot, aViolationGateway);
            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway) => new TMultidayTier(aLogData, aJur, curRuleType, aViolationGateway);
            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway) => new TMultidayTier(aLogData, aJur, aViolationGateway);
            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway) => new TMultidayTier(aLogData, aJuris, aViolationGateway);
        }
        #endregion
    }
    #endregion TMultidayTier

    #region TMultidayTierList
    ///summary>A container object for multiday calculators.</summary>
    internal class TMultidayTierList : TObjectList
    {
        #region Methods

        /// <summary>
        /// as yields null for an item that is not a TMultidayTier instead of throwing.
        /// </summary>
        protected new TMultidayTier GetItem(int index) => base[index] as TMultidayTier;

        protected void SetItem(int index, TMultidayTier value) => base[index] = value;

        #endregion methods

        #region Properties

        /// <summary>
        /// Gives the indexer the metadata name Items.
        /// </summary>
        [IndexerName("Items")]
        public new TMultidayTier this[int index] 
        {
            get => GetItem(index);
            set => SetItem(index, value);
        }

        #endregion Properties
        public override TObjectList.MetaClass GetMetaClass() => MetaClass.fInstance;
        public new class MetaClass : TObjectList.MetaClass
        {
            internal readonly static TMultidayTierList.MetaClass fInstance;
            public MetaClass() { }
            public static TMultidayTierList.MetaClass Instance { get => fInstance; }
            public override Type ActualType => typeof(TMultidayTierList);
            static MetaClass() => fInstance = new TMultidayTierList.MetaClass();
            public override object @new() => new TMultidayTierList();
        }
    }
    #endregion TMultidayTierList
}
