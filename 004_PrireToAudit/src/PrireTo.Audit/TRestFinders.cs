/*
 * Two segment processors that detect rest as segments are fed in log order. TFullRestFinder sums
 * the lengths of consecutive off duty, sleeper and driving segments and reports Found once the sum
 * reaches FJur.MinFullRestSize. TSplitRestWatcher runs that check first. When it fails, it pairs a
 * first and a second split-rest segment flagged through SplitRestType and reports the pair as
 * found. Both chain to the base ProcessSegment before changing FFound and FRestartAt.
 */
using System;

namespace PrireTo.Audit
{
    class TFullRestFinder : TRestFinderBase
    {
        public override void ProcessSegment()
        {
            base.ProcessSegment();
            switch (FLogData.DutyStatus)
            {
                case TDutyStatus.kOffDuty:
                case TDutyStatus.kSleeper:
                case TDutyStatus.kDriving:
                    // Example: with MinFullRestSize 36000, an off duty segment of 20000 followed
                    // by a sleeper segment of 16000 brings the sum to 36000, and Found becomes
                    // true. Any other status in between resets the sum to 0.
                    FConsecutiveRest += FLogData.Length;
                    break;
                default:
                    FConsecutiveRest = 0;
                    break;
            }
            // Recomputed on every segment, so Found drops back to false after a reset even if an
            // earlier segment reached the minimum.
            FFound = (FConsecutiveRest >= FJur.MinFullRestSize);
            FTrueFullRestFound = FFound;
            // RestartAt follows the current segment's Finish on every call, found or not.
            FRestartAt = FLogData.Finish;
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return MetaClass.Instance;
        }

        public TFullRestFinder(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
        }

        public TFullRestFinder(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
        }

        public TFullRestFinder(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
        }

        new public class MetaClass : TRestFinderBase.MetaClass
        {
            //constructor
            public MetaClass()
            { }

            internal static readonly MetaClass fInstance = new MetaClass();
            //singleton
            [TGetAccessor]
            public static new TFullRestFinder.MetaClass Instance { get { return fInstance; } }

            [TGetAccessor]
            public override Type ActualType { get { return typeof(TFullRestFinder); } }

            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TFullRestFinder(aLogData, aJuris, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TFullRestFinder(aLogData, aJur, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TFullRestFinder(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
    }

    class TSplitRestWatcher : TFullRestFinder
    {
        /// <summary>
        /// int.MinValue means no first split has been seen. Otherwise it holds the
        /// SplitRestTimeline timestamp that ends the first split.
        /// </summary>
        protected int FEndOfFirstPairedSegment;

        public override void Initialize()
        {
            base.Initialize();
            FEndOfFirstPairedSegment = int.MinValue;
        }

        public override void ProcessSegment()
        {
            base.ProcessSegment();
            // Starts from the base's full-rest result; only the split pairing below can change it.
            FFound = FTrueFullRestFound;
            if (!FFound &&
                ((FLogData.SplitRestType == TSplitRestStatus.kSleeperType1)
                || (FLogData.SplitRestType == TSplitRestStatus.kSleeperType2)
                || (FLogData.SplitRestType == TSplitRestStatus.kSleeperType3)))
            {
                // A first split is taken only when none is recorded yet and the segment is not
                // type 2. Next() advances SplitRestTimeline, and its timestamp becomes the first
                // split's end.
                if ((FEndOfFirstPairedSegment == int.MinValue)
                    && (FLogData.SplitRestType != TSplitRestStatus.kSleeperType2))
                {
                    FLogData.SplitRestTimeline.Next();
                    FEndOfFirstPairedSegment = FLogData.SplitRestTimeline.Timestamp;
                }
                else if ((FEndOfFirstPairedSegment != int.MinValue)
                    && (FLogData.Start > FEndOfFirstPairedSegment)
                    && (FLogData.SplitRestType != TSplitRestStatus.kSleeperType1))
                {
                    FFound = true;
                    // FEndOfSecondSplit lets the base ProcessSegment flag a later segment ending
                    // at the same point, and RestartAt moves back to the end of the first split.
                    FEndOfSecondSplit = FLogData.Finish;
                    FRestartAt = FEndOfFirstPairedSegment;
                }
            }
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return MetaClass.Instance;
        }

        public TSplitRestWatcher(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
        }

        public TSplitRestWatcher(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
        }

        public TSplitRestWatcher(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
        }

        new public class MetaClass : TFullRestFinder.MetaClass
        {
            //constructor
            public MetaClass()
            { }

            internal static readonly MetaClass fInstance = new MetaClass();
            //singleton
            [TGetAccessor]
            public static new TSplitRestWatcher.MetaClass Instance { get { return fInstance; } }

            [TGetAccessor]
            public override Type ActualType { get { return typeof(TSplitRestWatcher); } }

            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TSplitRestWatcher(aLogData, aJuris, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TSplitRestWatcher(aLogData, aJur, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TSplitRestWatcher(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
    }
}
