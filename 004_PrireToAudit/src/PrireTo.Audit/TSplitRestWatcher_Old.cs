/*
 * Detects a full rest made of two splittable rest runs. ProcessSegment adds each splittable
 * segment's length to the current run. At the end of a run of at least MinSplitRestSize,
 * AdjustForSplit pairs it with the largest earlier unpaired run if together they reach
 * MinFullRestSize. FindMatchingSplit then walks backward to where that earlier run ended, which
 * becomes RestartAt. IsEndOfSplittableRest restores the FLogData cursor, while FindMatchingSplit
 * restores it only when asked.
 */
using System;

namespace PrireTo.Audit
{
    class TSplitRestWatcher_Old : TFullRestFinder
    {
        protected bool FAllowSplitableOffDuty;
        /// <summary>
        /// Length of the current run of splittable segments, and the longest qualifying run not yet
        /// paired. The latter returns to 0 after a pair is found.
        /// </summary>
        protected int FConsecutiveSplittableRest;
        protected int FLargestSplitRest;

        protected void AdjustForSplit()
        {
            AdjustForSplit(true);
        }

        protected void AdjustForSplit(bool safe)
        {
            // With safe true, an already reached full rest returns early and keeps the base's
            // FFound. Otherwise FFound is cleared and only the split test can set it again.
            if (safe && (FConsecutiveRest >= FJur.MinFullRestSize))
            {
                return;
            }
            FFound = false;
            // Example: MinSplitRestSize 7200, MinFullRestSize 36000. A finished run of 10800
            // becomes FLargestSplitRest. A later finished run of 28800 gives 39600, which is
            // enough, so the pair is found and FLargestSplitRest goes back to 0.
            if (IsEndOfSplittableRest() && (FConsecutiveSplittableRest >= FJur.MinSplitRestSize))
            {
                if ((FConsecutiveSplittableRest + FLargestSplitRest) >= FJur.MinFullRestSize)
                {
                    FFound = true;
                    FEndOfSecondSplit = FLogData.Finish;
                    // restorePosition is false, so FLogData stays where the backward walk stopped.
                    FRestartAt = FindMatchingSplit(FConsecutiveSplittableRest, false);
                    FLargestSplitRest = 0;
                }
                else if (FConsecutiveSplittableRest > FLargestSplitRest)
                {
                    FLargestSplitRest = FConsecutiveSplittableRest;
                }
            }
        }
        protected int FindMatchingSplit(int endingSplitSize, bool restorePosition)
        {
            int result;
            int curStart = FLogData.Start;
            FLogData.MoveOffRest(-1);
            // If the walk meets no splittable segment, the previous RestartAt is returned
            // unchanged.
            result = FRestartAt;
            // Example: an ending run of 28800 with MinFullRestSize 36000 gives 7200. An ending run
            // of 33000 gives 3000, which is raised to MinSplitRestSize.
            int targetConsecutiveSize = FJur.MinFullRestSize - endingSplitSize;
            if (targetConsecutiveSize <= FJur.MinSplitRestSize)
            {
                targetConsecutiveSize = FJur.MinSplitRestSize;
            }
            int combinedRestSize = 0;
            bool loop = true;
            // Steps back one segment at a time, summing contiguous splittable lengths and
            // resetting on anything else. Stops when a splittable segment brings the sum to the
            // target or when Finish reaches int.MinValue.
            while (loop && !(IsSplittableRest() && (combinedRestSize >= targetConsecutiveSize)))
            {
                FLogData.Prior();
                if (IsSplittableRest())
                {
                    if (combinedRestSize == 0)
                    {
                        // The first splittable segment met going back is the latest one of its
                        // run, so its Finish is the run's end, kept no earlier than
                        // FEndofPriorFullRest.
                        result = FLogData.Finish;
                        if (result < FEndofPriorFullRest)
                        {
                            result = FEndofPriorFullRest;
                        }
                    }
                    combinedRestSize += FLogData.Length;
                }
                else
                {
                    combinedRestSize = 0;
                }
                loop = FLogData.Finish > int.MinValue;
            }
            if (restorePosition)
            {
                FLogData.JumpTo = curStart;
            }
            return result;
        }
        protected bool IsEndOfSplittableRest()
        {
            int startingPoint = FLogData.Start;
            int end = FLogData.Finish;
            // Walks forward over splittable segments. The run ends at this segment only if the
            // first non-splittable segment starts at this segment's Finish.
            while (IsSplittableRest() && (FLogData.Start < int.MaxValue))
            {
                FLogData.Next();
            }
            bool result = FLogData.Start == end;
            FLogData.JumpTo = startingPoint;
            return result;
        }
        protected bool IsSplittableRest()
        {
            // Sleeper and driving always count as splittable rest.
            bool result = (FLogData.DutyStatus == TDutyStatus.kSleeper)
                || (FLogData.DutyStatus == TDutyStatus.kDriving);
            if (!result && FJur.SplitableOffDuty)
            {
                // Off duty counts only when FJur.SplitableOffDuty is set and the segment is at an
                // oil field.
                result = (FLogData.DutyStatus == TDutyStatus.kOffDuty) && FLogData.AtOilField;
            }
            return result;
        }

        public TSplitRestWatcher_Old(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
            throw new Exception("Don't use this constructor (TSplitRestWatcher_Old).");
        }

        public TSplitRestWatcher_Old(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
            FEndOfSecondSplit = int.MinValue;
        }

        public TSplitRestWatcher_Old(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
            throw new Exception("Don't use this constructor (TSplitRestWatcher_Old).");
        }

        public override void Initialize()
        {
            base.Initialize();
            FConsecutiveSplittableRest = 0;
            FLargestSplitRest = 0;
        }

        public override void ProcessSegment()
        {
            base.ProcessSegment();
            // A non-splittable segment ends the run; a splittable one extends it and calls
            // AdjustForSplit with safe true.
            if (!IsSplittableRest())
            {
                FConsecutiveSplittableRest = 0;
            }
            else
            {
                FConsecutiveSplittableRest += FLogData.Length;
                AdjustForSplit();
            }
        }

		[TSerializeProp]
        public bool AllowSplitableOffDuty
        {
            get { return FAllowSplitableOffDuty; }
            set { FAllowSplitableOffDuty = value; }
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return MetaClass.Instance;
        }

        new public class MetaClass : TFullRestFinder.MetaClass
        {
            //constructor
            public MetaClass()
            { }

            internal static readonly MetaClass fInstance = new MetaClass();
            //singleton
            [TGetAccessor]
            public static new TSplitRestWatcher_Old.MetaClass Instance { get { return fInstance; } }

            [TGetAccessor]
            public override Type ActualType { get { return typeof(TSplitRestWatcher_Old); } }

            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TSplitRestWatcher_Old(aLogData, aJuris, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TSplitRestWatcher_Old(aLogData, aJur, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TSplitRestWatcher_Old(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
    }
}
