/*
 * Shared state for rest finders that consume log segments one by one through ProcessSegment. The
 * base ProcessSegment tracks the earliest Start and furthest Finish seen, and whether the current
 * segment ends where a second split was last recorded. Subclasses call it first, then decide
 * Found, TrueFullRestFound and RestartAt. Only the constructor taking a single TJurisdiction
 * without a rule type produces an object; the other two throw after the base constructor has run.
 */
using System;

namespace PrireTo.Audit
{
    class TRestFinderBase : TSegmentProcessorBase
    {
        protected bool FAtEndOfSecondSleeperForASecondTime;
        protected int FConsecutiveRest;
        protected int FEndOfAuditRange;
        protected int FEndofPriorFullRest;
        protected int FEndOfSecondSplit;
        protected bool FFound;
        protected int FRestartAt;
        protected bool FTrueFullRestFound;

        /// <summary>
        /// These start at int.MaxValue and int.MinValue so the first processed segment replaces
        /// both.
        /// </summary>
        public int FEarliestSeen;
        public int FFurthestSeen;

        public TRestFinderBase(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
            throw new Exception("Don't use this constructor (TRestFinderBase).");
        }

        public TRestFinderBase(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur.Jurisdictions as TJurisdictions, aViolationGateway)
        {
            FJur = aJur;
            FLogData = aLogData;
            // Initialize is virtual, so a subclass override such as TSplitRestWatcher's runs here,
            // before that subclass's constructor body.
            Initialize();
            // Set after Initialize, which does not touch it, so the value survives later calls to
            // Initialize.
            FEndOfSecondSplit = int.MinValue;
        }

        public TRestFinderBase(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
            throw new Exception("Don't use this constructor (TRestFinderBase).");
        }

        public override void Initialize()
        {
            // Resets per-scan state only. FEndOfSecondSplit, FEndofPriorFullRest, FEndOfAuditRange
            // and FTrueFullRestFound keep their values.
            FConsecutiveRest = 0;
            FFound = false;
            FFurthestSeen = int.MinValue;
            FEarliestSeen = int.MaxValue;
            FAtEndOfSecondSleeperForASecondTime = false;
            FRestartAt = 0;
        }

        public virtual void ProcessPriorFullRest()
        {
            // Records the current segment's Start. TSplitRestWatcher_Old.FindMatchingSplit uses it
            // as the earliest allowed restart point.
            FEndofPriorFullRest = FLogData.Start;
        }

        public override void ProcessSegment()
        {
            // True only when this segment ends exactly at the recorded second split. While
            // FEndOfSecondSplit is still int.MinValue, it stays false for any segment whose Finish
            // is above int.MinValue.
            FAtEndOfSecondSleeperForASecondTime = (FEndOfSecondSplit == FLogData.Finish);
            if (FFurthestSeen < FLogData.Finish)
            {
                FFurthestSeen = FLogData.Finish;
            }
            if (FEarliestSeen > FLogData.Start)
            {
                FEarliestSeen = FLogData.Start;
            }
        }

        public bool AtEndOfSecondSleeperForASecondTime
        {
            get { return FAtEndOfSecondSleeperForASecondTime; }
            set { FAtEndOfSecondSleeperForASecondTime = value; }
        }

        public int EndOfAuditRange
        {
            get { return FEndOfAuditRange; }
            set { FEndOfAuditRange = value; }
        }

        public bool Found
        {
            get { return FFound; }
        }

		[TSerializeProp]
        public int RestartAt
        {
            get { return FRestartAt; }
            set { FRestartAt = value; }
        }

		[TSerializeProp]
        public bool TrueFullRestFound
        {
            get { return FTrueFullRestFound; }
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return MetaClass.Instance;
        }


        public new class MetaClass : TSegmentProcessorBase.MetaClass
        {
            //constructor
            public MetaClass()
            { }

            internal static readonly MetaClass fInstance = new MetaClass();
            //singleton
            [TGetAccessor]
            public static new TRestFinderBase.MetaClass Instance { get { return fInstance; } }

            [TGetAccessor]
            public override Type ActualType { get { return typeof(TRestFinderBase); } }

            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TRestFinderBase(aLogData, aJuris, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TRestFinderBase(aLogData, aJur, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TRestFinderBase(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
    }
}
