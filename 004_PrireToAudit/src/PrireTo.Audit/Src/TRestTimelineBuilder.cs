/*
 * Builds two rest timelines on the shared log data for the stretch from the log cursor's position
 * to the next full rest: a split-rest timeline of qualifying rest runs and how they pair, and a
 * shift-rest timeline. The factory at the end picks a builder from the jurisdiction's settings.
 * The two splitting builders clear both timelines and fix the window bounds with cursor helpers
 * that save and restore the cursor position. They then walk the log segments, adding up runs of
 * rest statuses, and walk the written split timeline again to mark pairs. Each build ends with the
 * log cursor back at the window start.
 */
using System;

namespace PrireTo.Audit
{
    /// <summary>
    /// Tracks two runs at once while walking the log: a shift run, written to the shift timeline as
    /// type 4 once it is long enough, and a split run that also accepts status 1, written to the
    /// split timeline as type 3 or type 1.
    /// </summary>
    class TRestTimelineBuilder2005 : IRestTimelineBuilder, IDisposable
    {
        /// <summary>
        /// Total length of the current split run; zero means no run is open, so the next splittable
        /// segment sets StartOfSplit.
        /// </summary>
        private int ConsecutiveSplitRest;
        private int StartOfSplit;
        /// <summary>
        /// Length of the current unbroken shift rest inside the split run; a status-1 segment that
        /// is not shift rest sets it back to zero, but IsPrimary stays set.
        /// </summary>
        private int ConsecutivePureSleeper; 
        private int ConsecutiveShiftRest;
        /// <summary>
        /// Set once ConsecutivePureSleeper reaches MinPrimarySplitRestSize and kept until
        /// ResetRestCounters, so it chooses type 3 over type 1 for the whole run.
        /// </summary>
        private bool IsPrimary;
        private TJurisdiction FJur;
        private TLogData FLogData;
         
        private int StartOfShift;
        /// <summary>
        /// The window runs from FEndOfPrecedingFullRest, which is the cursor position when a build
        /// starts, to FStartOfSucceedingFullRest; FEndOfSucceedingFullRest is used to find that
        /// start.
        /// </summary>
        private int FEndOfPrecedingFullRest;
        private int FEndOfSucceedingFullRest;
        private int FStartOfSucceedingFullRest;
        /// <summary>
        /// Marks the range from aStartOfSplit to finishOfSplit by writing RestType at the start and
        /// 0 at the finish; a finish of int.MaxValue leaves the type in force to the end. Example:
        /// start 100, finish 400, type 1 writes 1 at 100 and 0 at 400.
        /// </summary>
        private void AddSegment(TRestTimeline timeline, int aStartOfSplit, int finishOfSplit, int RestType)
        {
            timeline.Modify(aStartOfSplit, RestType);
            if (finishOfSplit < int.MaxValue)
                timeline.Modify(finishOfSplit, 0);
        }

        private void AddShiftSegment(int aStartOfSplit, int finishOfSplit, int RestType)
        {
            AddSegment(FLogData.ShiftRestTimeline, aStartOfSplit, finishOfSplit, RestType);
        }

        private void AddSplitSegment(int aStartOfSplit, int finishOfSplit, int RestType)
        {
            AddSegment(FLogData.SplitRestTimeline, aStartOfSplit, finishOfSplit, RestType);
        }

        /// <summary>
        /// Finds the next rest of at least MinFullRestSize and moves off it, stepping one more
        /// segment if the status there is 0, 1 or 2. It returns that start and puts the cursor
        /// back, so callers keep walking from their own position.
        /// </summary>
        private int CalculateEndOfSucceedingFullRest()
        {
            int CurrentPosition = FLogData.Start;
            FLogData.FindNextMinRest(FJur.MinFullRestSize);
            FLogData.MoveOffRest(1);

            if (FLogData.DutyStatus == 0 || FLogData.DutyStatus == 1 || FLogData.DutyStatus == 2) FLogData.Next();
            int result = FLogData.Start;
            FLogData.JumpTo = CurrentPosition;
            return result;
        }

        /// <summary>
        /// Must run after FEndOfSucceedingFullRest is set: it steps back from that end into the
        /// rest and moves to the rest's first segment, which gives the window end; the cursor is
        /// restored.
        /// </summary>
        private int CalculateStartOfSucceedingFullRest()
        {
            int CurrentPosition = FLogData.Start;
            FLogData.JumpTo = FEndOfSucceedingFullRest;
            FLogData.Prior();
            FLogData.MoveToStartOfCurrentRest();
            int result = FLogData.Start;
            FLogData.JumpTo = CurrentPosition;
            return result;
        }

        /// <summary>
        /// Accepts everything IsShiftRest accepts plus any status-1 segment, so a split run can mix
        /// shift rest with other status-1 rest.
        /// </summary>
        private bool IsSplittableRest()
        {
         return IsShiftRest() ? true : FLogData.DutyStatus == 1;
        }

        /// <summary>
        /// Feeds the current log segment to both trackers; neither moves the cursor, so both see
        /// the same segment.
        /// </summary>
        private void ProcessSegment()
        {
            ProcessShiftSegment();
            ProcessSplitSegment();
        }

        private int BeginningOfWindow()
        {
            return FEndOfPrecedingFullRest;
        }

        private int EndOfWindow()
        {
            return FStartOfSucceedingFullRest;
        }

        private void ResetRestCounters()
        {
            ConsecutiveSplitRest = 0;
            ConsecutiveShiftRest = 0;
            ConsecutivePureSleeper = 0;
            IsPrimary = false;
        }

        /// <summary>
        /// Status 2 counts; status 1 counts too, but only at an oil field and only when the
        /// jurisdiction sets SplitableOffDuty.
        /// </summary>
        private bool IsShiftRest()
        {
            bool result = FLogData.DutyStatus == 2;
            if (!result && FJur.SplitableOffDuty)
                result = ((FLogData.DutyStatus == 1) && (FLogData.AtOilField));
            return result;
        }

        /// <summary>
        /// Closes the split run at the current segment's start, which is where the run ended. It
        /// writes only if the run reached MinSplitRestSize and ends before the window end. Example:
        /// MinSplitRestSize 120 and runs of 90 and 60 starting at 200 give a segment from 200 to
        /// 350.
        /// </summary>
        private void NoteQualifiedSplitFromConsecutiveRest()
        {
            if ((ConsecutiveSplitRest >= FJur.MinSplitRestSize) && (FLogData.Start < FStartOfSucceedingFullRest))
            {
                if (IsPrimary)
                    AddSplitSegment(StartOfSplit, FLogData.Start, 3);
                else
                    AddSplitSegment(StartOfSplit, FLogData.Start, 1);
            }
        }

        /// <summary>
        /// Walks the written split timeline from the window start and pairs type-3 segments with a
        /// later type-3 or type-1 segment. The later member becomes 6. The earlier member becomes 7
        /// if an earlier pair already marked it 6, and 5 otherwise.
        /// </summary>
        private void PairRestSegments()
        {
            FSplitSegmenter.JumpTo = FEndOfPrecedingFullRest;
            // Hold the start of a waiting first member and of its partner; int.MinValue means
            // unset.
            int PosOfSegment1 = int.MinValue;
            int PosOfSegment2 = int.MinValue;
            bool EOT = false;
            while (!EOT)
            {
                // Read before this pass's work, so the segment that reaches int.MaxValue is still
                // classified before the loop stops.
                EOT = FSplitSegmenter.Finish >= int.MaxValue;
                // A pair was completed on the previous pass. The segmenter has already moved past
                // the segment that completed it, so Prior steps back onto that segment.
                if ((PosOfSegment1 > int.MinValue) && (PosOfSegment2 > int.MinValue))
                {
                    int Pos = Math.Min(PosOfSegment1, PosOfSegment2);
                    FSplitSegmenter.Prior();
                    bool ShiftBeforeSleeper = ((TRestTimeline)FSplitSegmenter.Timeline).RestType == 3;
                    AddSplitSegment(FSplitSegmenter.Start, FSplitSegmenter.Finish, 6 /*chainSplitUnused*/);
                    // If the just-marked segment was the partner, a type-3 one becomes the new
                    // first member so it can pair again, while a type-1 one stays as partner and
                    // the first member is cleared. If it was the first member, the partner is
                    // cleared.
                    if (PosOfSegment1 != FSplitSegmenter.Start)
                    {
                        if (ShiftBeforeSleeper)
                        {
                            PosOfSegment1 = FSplitSegmenter.Start;
                            PosOfSegment2 = int.MinValue;
                        }
                        else
                            PosOfSegment1 = int.MinValue;
                    }
                    else
                        PosOfSegment2 = int.MinValue;  

                    // Example: type 3 at 100, then type 1 at 300. The 300 segment becomes 6 and
                    // the 100 segment becomes 5; the partner stays at 300 and the walk resumes
                    // after the 100 segment.
                    FSplitSegmenter.JumpTo = Pos;
                    if (((TRestTimeline)FSplitSegmenter.Timeline).RestType == 6)
                        AddSplitSegment(FSplitSegmenter.Start, FSplitSegmenter.Finish, 7 /*chainSplitPaired*/);
                    else
                        AddSplitSegment(FSplitSegmenter.Start, FSplitSegmenter.Finish, 5 /*chainSplitPrimary*/);
                    FSplitSegmenter.Next();
                }
                // A type-3 segment fills the first member if it is empty and the partner
                // otherwise. A type-1 segment goes to the partner, replacing any earlier one.
                // Other types are skipped.
                if (((TRestTimeline)FSplitSegmenter.Timeline).RestType != 0)
                    if (((TRestTimeline)FSplitSegmenter.Timeline).RestType == 3)
                        if (PosOfSegment1 == int.MinValue) 
                            PosOfSegment1 = FSplitSegmenter.Start;
                        else
                            PosOfSegment2 = FSplitSegmenter.Start;
                    else
                      if (((TRestTimeline)FSplitSegmenter.Timeline).RestType == 1)
                            PosOfSegment2 = FSplitSegmenter.Start;
                FSplitSegmenter.Next();
            }
        }

        /// <summary>
        /// Only segments starting before the window end add length. Example: with
        /// MinPrimarySplitRestSize 480, shift rest of 300 then 200 followed by a status-0 segment
        /// writes type 4 over those 500.
        /// </summary>
        private void ProcessShiftSegment()
        {
            if (IsShiftRest())
            { 
                if (ConsecutiveShiftRest == 0)
                    StartOfShift = FLogData.Start;
                if ((FLogData.Start < FStartOfSucceedingFullRest))
                    ConsecutiveShiftRest += FLogData.Length;
            }
            else
            {
                if (ConsecutiveShiftRest >= FJur.MinPrimarySplitRestSize)
                    AddShiftSegment(StartOfShift, FLogData.Start, 4);
                ConsecutiveShiftRest = 0;
            }
        }

        /// <summary>
        /// Adds to the split run and to the unbroken shift-rest count inside it. The first
        /// non-splittable segment closes the run and clears every counter, including the shift
        /// count.
        /// </summary>
        private void ProcessSplitSegment()
        {
            if (IsSplittableRest())
            {
                if (IsShiftRest())
                {
                    ConsecutivePureSleeper += FLogData.Length;
                    if (ConsecutivePureSleeper >= FJur.MinPrimarySplitRestSize)
                        IsPrimary = true;
                }
                else
                    ConsecutivePureSleeper = 0;

                if (ConsecutiveSplitRest == 0)
                    StartOfSplit = FLogData.Start;
                if ((FLogData.Start < FStartOfSucceedingFullRest))
                    ConsecutiveSplitRest += FLogData.Length;
            }
            else
            {
                NoteQualifiedSplitFromConsecutiveRest();
                ResetRestCounters();
            }
        }
        #region Dispose Pattern
        /// <summary>
        /// Second cursor, over the split timeline; PairRestSegments uses it after the log walk has
        /// written that timeline.
        /// </summary>
        private TTimelineSegmenter FSplitSegmenter;

        private bool disposed = false;
        /// <summary>
        /// Drops the references to the log data, jurisdiction and segmenter; BuildRestTimelines and
        /// Clear dereference FLogData, so they cannot run after Dispose.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                }
                // Set large fields to null.
                FLogData = null;
                FJur = null;
                FSplitSegmenter = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        /// <summary>
        /// Binds the segmenter to the log data's split timeline, the same timeline the build writes
        /// into.
        /// </summary>
        public TRestTimelineBuilder2005(TLogData aLogData, TJurisdiction aJur)
        {
            FJur = aJur;
            FLogData = aLogData;
            FSplitSegmenter = new TTimelineSegmenter(FLogData.SplitRestTimeline);
        }

        /// <summary>
        /// The cursor's position on entry becomes the window start; endOfAuditRange and the window
        /// end both bound the walk.
        /// </summary>
        public void BuildRestTimelines(int endOfAuditRange)
        {
            Clear();
            FEndOfPrecedingFullRest = FLogData.Start;
            FEndOfSucceedingFullRest = CalculateEndOfSucceedingFullRest();
            FStartOfSucceedingFullRest = CalculateStartOfSucceedingFullRest();
            ResetRestCounters();
            FLogData.JumpTo = BeginningOfWindow();
            this.ConsecutiveSplitRest = 0;
            bool EOT = false;
            while (!EOT)
            {
                ProcessSegment();
                // Checked after processing, so the segment that crosses the audit end or window
                // end still counts. Next then leaves the cursor on the following segment, whose
                // Start ends the last run.
                EOT = (FLogData.Finish >= endOfAuditRange) || (FLogData.Finish >= EndOfWindow()) || (FLogData.Finish >= int.MaxValue);
                FLogData.Next();
            }
            // The loop can stop inside a run, so the last run is closed here; pairing needs the
            // finished split timeline; the cursor then goes back to the window start.
            NoteQualifiedSplitFromConsecutiveRest(); PairRestSegments(); FLogData.JumpTo = FEndOfPrecedingFullRest;
        }

        public void Clear()
        {
            FLogData.ShiftRestTimeline.Clear();
            FLogData.SplitRestTimeline.Clear();
        }

     }

     /// <summary>
     /// A build only empties both timelines; the jurisdiction argument is not kept.
     /// </summary>
     class TRestTimelineBuilderWithoutSplits : IRestTimelineBuilder, IDisposable
     {
        private TLogData LogData;

        #region Dispose Pattern
        private bool disposed = false;
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                }
                // Set large fields to null.
                LogData = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public TRestTimelineBuilderWithoutSplits(TLogData aLogData, TJurisdiction aJur)
        {
            LogData = aLogData;
        }
    
        public void BuildRestTimelines(int endOfAuditRange)
        {
            Clear();
        }

        public void Clear()
        {
            LogData.ShiftRestTimeline.Clear();
            LogData.SplitRestTimeline.Clear();
        }
    }
    /// <summary>
    /// Collects runs of status 2, status 0, or status 1 at an oil field where allowed, writing them
    /// to the split timeline as type 1. It also treats the succeeding full rest as a candidate,
    /// then pairs segments whose lengths add up to MinPairedSleeperSize.
    /// </summary>
    class TRestTimelineBuilderCanada2007 : IRestTimelineBuilder, IDisposable
    {
        #region Dispose Pattern
        protected bool disposed = false;
        /// <summary>
        /// Drops the references to the log data, jurisdiction and segmenter, after which building
        /// or clearing would dereference null.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                }
                // Set large fields to null.
                FLogData = null;
                FJur = null;
                FSplitSegmenter = null;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        private int FEndOfPrecedingFullRest;
        private int FEndOfSucceedingFullRest;
        private int FStartOfSucceedingFullRest;
        private TJurisdiction FJur;
        private TLogData FLogData;
        /// <summary>
        /// Starting value of LargestSplit for each build and each pairing walk; set to 0 here and
        /// not changed in this class.
        /// </summary>
        private int FInitialSplitSize;
        private TTimelineSegmenter FSplitSegmenter;
        /// <summary>
        /// Copy of endOfAuditRange for the current build, read by EndOfRange and FinalizeWindow.
        /// </summary>
        private int FTimestamp;

        public TRestTimelineBuilderCanada2007(TLogData aLogData, TJurisdiction aJur)
        {
            FJur = aJur;
            FLogData = aLogData;
            FInitialSplitSize = 0;
            FSplitSegmenter = new TTimelineSegmenter(FLogData.SplitRestTimeline);
        }

        private int ConsecutiveSplitRest;
        /// <summary>
        /// Set when the largest earlier run and a later run, or the run found in the succeeding
        /// rest, add up to MinPairedSleeperSize; cleared at each build.
        /// </summary>
        private bool DoesValidPairExist;
        /// <summary>
        /// Largest run seen so far, which TrackLargestSplit caps one below MinFullRestSize.
        /// </summary>
        private int LargestSplit;
        private int StartOfSplit;
        private void AddSegment(TRestTimeline timeline, int aStartOfSplit, int finishOfSplit, int RestType)
        {
            timeline.Modify(aStartOfSplit, RestType);
            if (finishOfSplit < int.MaxValue)
                timeline.Modify(finishOfSplit, 0);
        }

        /// <summary>
        /// Scans from the start of the succeeding full rest for its longest unbroken splittable
        /// run, then restores the cursor. If that run qualifies on its own and together with
        /// LargestSplit, and the rest ends by the audit end, the rest is written as type 1.
        /// </summary>
        private void ProcessSucceedingFullRestForSplit(int endOfAuditRange)
        {
            int CurrentPosition = FLogData.Start;
            FLogData.JumpTo = FStartOfSucceedingFullRest;
            int BiggestSplitFound = 0;
            int SizeCurrentSplit = 0;
            bool EOT = false;
            while (!EOT)
            {
                if (IsSplittableRest(true))
                    SizeCurrentSplit += FLogData.Length;
                else
                {
                    if (SizeCurrentSplit > BiggestSplitFound)
                        BiggestSplitFound = SizeCurrentSplit;
                    SizeCurrentSplit = 0;
                }
                // The segment starting at or after EndOfRange is still counted before the scan
                // stops.
                if (FLogData.Start >= EndOfRange())
                    EOT = true;
                FLogData.Next();
            }
            // A run still open when the scan stops is counted here.
            if (SizeCurrentSplit > BiggestSplitFound)
                BiggestSplitFound = SizeCurrentSplit;
            FLogData.JumpTo = CurrentPosition;
            if (!DoesValidPairExist && (BiggestSplitFound + LargestSplit >= FJur.MinPairedSleeperSize))
                DoesValidPairExist = true;
            if ((BiggestSplitFound >= FJur.MinSplitRestSize) &&
                 !(BiggestSplitFound + LargestSplit < FJur.MinPairedSleeperSize) &&
               (FEndOfSucceedingFullRest <= endOfAuditRange))
            {
                // The written segment spans from the first segment of the succeeding rest to its
                // end, not just the longest run found.
                FLogData.JumpTo = FEndOfSucceedingFullRest; FLogData.Prior(); FLogData.MoveToStartOfCurrentRest();
                AddSplitSegment(FLogData.Start, FEndOfSucceedingFullRest, 1);
            }
        }

        private void AddShiftSegment(int aStartOfSplit, int finishOfSplit, int RestType)
        {
            AddSegment(FLogData.ShiftRestTimeline, aStartOfSplit, finishOfSplit, RestType);
        }

        private void AddSplitSegment(int aStartOfSplit, int finishOfSplit, int RestType)
        {
            AddSegment(FLogData.SplitRestTimeline, aStartOfSplit, finishOfSplit, RestType);
        }

        private int CalculateEndOfSucceedingFullRest()
        {
            int CurrentPosition = FLogData.Start;
            FLogData.FindNextMinRest(FJur.MinFullRestSize);
            FLogData.MoveOffRest(1);

            if (FLogData.DutyStatus == 0 || FLogData.DutyStatus == 1 || FLogData.DutyStatus == 2) FLogData.Next();
            int result = FLogData.Start;
            FLogData.JumpTo = CurrentPosition;
            return result;
        }

        private int CalculateStartOfSucceedingFullRest()
        {
            int CurrentPosition = FLogData.Start;

            FLogData.JumpTo = FEndOfSucceedingFullRest;
            FLogData.Prior();
            FLogData.MoveToStartOfCurrentRest();
            int result = FLogData.Start;
            FLogData.JumpTo = CurrentPosition;
            return result;
        }

        /// <summary>
        /// The earlier of the audit end and the end of the succeeding full rest. Example: audit end
        /// 900 and a rest ending at 1000 give 900.
        /// </summary>
        private int EndOfRange()
        {
            if (FTimestamp < FEndOfSucceedingFullRest)
                return FTimestamp;
            else
                return FEndOfSucceedingFullRest;
        }

        /// <summary>
        /// Status 2 counts; status 0 counts only when noDataIsSplittable is true; status 1 counts
        /// at an oil field when SplitableOffDuty is set.
        /// </summary>
        private bool IsSplittableRest(bool noDataIsSplittable)
        {
            bool splittable = ((FLogData.DutyStatus == 2) ||
                                ((noDataIsSplittable) && (FLogData.DutyStatus == 0)));
            if (!splittable && FJur.SplitableOffDuty)
                splittable = ((FLogData.DutyStatus == 1) && (FLogData.AtOilField));
            return splittable;
        }

        private void ProcessSegment()
        {
            ProcessShiftSegment();
        }

        /// <summary>
        /// Raises LargestSplit to the given size but caps it one below MinFullRestSize. Example:
        /// MinFullRestSize 600 and a size of 700 leave 599.
        /// </summary>
        private void TrackLargestSplit(int currentSplitSize)
        {
            if (currentSplitSize > LargestSplit)
                LargestSplit = currentSplitSize;
            if (LargestSplit >= FJur.MinFullRestSize)
                LargestSplit = FJur.MinFullRestSize - 1;
        }
        protected int BeginningOfWindow()
        {
            return FEndOfPrecedingFullRest;
        }
        protected int EndOfWindow()
        {
            return FStartOfSucceedingFullRest;
        }
        /// <summary>
        /// FTimestamp holds the endOfAuditRange of the current build.
        /// </summary>
        protected void FinalizeWindow()
        {
            ProcessSucceedingFullRestForSplit(FTimestamp);
        }
        protected void InitializeWindow()
        {
        }
        /// <summary>
        /// The pair flag and LargestSplit are updated for any long-enough run, even one ending at
        /// or after the window end, which is not written.
        /// </summary>
        protected void NoteQualifiedSplitFromConsecutiveRest()
        {
            if (ConsecutiveSplitRest >= FJur.MinSplitRestSize)
            {
                if (FLogData.Start < FStartOfSucceedingFullRest)
                    AddSplitSegment(StartOfSplit, FLogData.Start, 1);
                if (LargestSplit + ConsecutiveSplitRest >= FJur.MinPairedSleeperSize)
                    DoesValidPairExist = true;
                TrackLargestSplit(ConsecutiveSplitRest);
            }
        }

        /// <summary>
        /// Walks the split timeline forward. When the largest earlier segment since the last
        /// boundary plus the current one reaches MinPairedSleeperSize, partners are picked back to
        /// Next, which moves to the returned boundary. LargestSplit then restarts at the current
        /// length without the cap.
        /// </summary>
        protected void PairRestSegments()
        {
            int Next = FEndOfPrecedingFullRest;
            FSplitSegmenter.JumpTo = FEndOfPrecedingFullRest;
            LargestSplit = FInitialSplitSize;
            bool EOT = false;
            while (!EOT)
            {
                EOT = FSplitSegmenter.Finish >= int.MaxValue;
                if (((TRestTimeline)FSplitSegmenter.Timeline).RestType != 0)
                    if (ValidPairFound(LargestSplit, FSplitSegmenter.Length))
                    {
                        Next = ProcessSplitsBetweenBoundaries(Next);
                        LargestSplit = FSplitSegmenter.Length;
                    }
                    else
                        TrackLargestSplit(FSplitSegmenter.Length);
                FSplitSegmenter.Next();
            }
        }

        /// <summary>
        /// Marks the largest earlier segment as type 4 on the shift timeline. If the current
        /// segment starts before the window end, it becomes 6 in the split timeline, and the
        /// nearest qualifying segment becomes 7 if already 6, otherwise 5.
        /// </summary>
        protected void PickSegmentsToPair(int posOfCurrent, int endOfCurrent, int posOfLargest,int posOfNearest)
        {
            FSplitSegmenter.JumpTo = posOfLargest;
            AddShiftSegment(FSplitSegmenter.Start, FSplitSegmenter.Finish, 4);

            if (posOfCurrent < EndOfWindow())
            {
                AddSplitSegment(posOfCurrent, endOfCurrent, 6);
                FSplitSegmenter.JumpTo = posOfNearest;
                if (((TRestTimeline)FSplitSegmenter.Timeline).RestType == 6)
                    AddSplitSegment(FSplitSegmenter.Start, FSplitSegmenter.Finish, 7);
                else
                    AddSplitSegment(FSplitSegmenter.Start, FSplitSegmenter.Finish, 5);
            }
        }

        /// <summary>
        /// Builds split runs, not shift runs; passing true lets status 0 count.
        /// </summary>
        protected void ProcessShiftSegment()
        {
            if (IsSplittableRest(true))
            {
                if (this.ConsecutiveSplitRest == 0)
                    StartOfSplit = FLogData.Start;

                if ((FLogData.Start < FStartOfSucceedingFullRest))
                    this.ConsecutiveSplitRest += FLogData.Length;
            }
            else
            {
                NoteQualifiedSplitFromConsecutiveRest();
                this.ConsecutiveSplitRest = 0;
            }
        }

        /// <summary>
        /// The current segment is the second member. This searches backward to earliestBoundary for
        /// the largest and the nearest earlier segment long enough to complete it, marks the pair,
        /// and returns the nearest one's finish as the new boundary.
        /// </summary>
        protected int ProcessSplitsBetweenBoundaries(int earliestBoundary)
        {
            LargestSplit = 0;
            int minSplitBlockSize;
            int MaxPosForSecondSegment = int.MinValue;
            int MaxPosForFirstSegment = int.MinValue;
            int FirstBoundary = earliestBoundary;
            int SecondStartOfSegment = FSplitSegmenter.Start;
            int SecondStopOfSegment = FSplitSegmenter.Finish;
            // Example: MinPairedSleeperSize 600 and a current length of 420 need a partner of 180;
            // a current length of 500 needs 100, which is raised to a MinSplitRestSize of 120.
            minSplitBlockSize = FJur.MinPairedSleeperSize - FSplitSegmenter.Length;
            if (minSplitBlockSize < FJur.MinSplitRestSize)
                minSplitBlockSize = FJur.MinSplitRestSize;

            FSplitSegmenter.Prior();
            bool EOT = false; 
            while (!EOT)
            {
                if (((TRestTimeline)FSplitSegmenter.Timeline).RestType != 0)
                {
                    // Walking backward, the first segment long enough is the nearest one; its
                    // finish becomes the returned boundary, so later pairing does not reach back
                    // past it.
                    if ((FirstBoundary == earliestBoundary) &&
                        (FSplitSegmenter.Length >= minSplitBlockSize))
                    {
                        MaxPosForSecondSegment = FSplitSegmenter.Start;
                        FirstBoundary = FSplitSegmenter.Finish;
                    }
                    TrackLargestSplit(FSplitSegmenter.Length);
                    // Equal lengths keep overwriting, so among equally large segments the earliest
                    // is chosen.
                    if (FSplitSegmenter.Length == LargestSplit)
                        if (FSplitSegmenter.Length >= minSplitBlockSize)
                            MaxPosForFirstSegment = FSplitSegmenter.Start;
                }

                // The segment starting at or before the boundary is still examined before the walk
                // stops.
                if (FSplitSegmenter.Start <= earliestBoundary)
                    EOT = true;
                FSplitSegmenter.Prior();
            }

            if (MaxPosForFirstSegment > int.MinValue)
                PickSegmentsToPair(SecondStartOfSegment, SecondStopOfSegment, MaxPosForFirstSegment, MaxPosForSecondSegment);

            int Next = FirstBoundary;
            // Puts the segmenter back on the current segment, since the backward walk and
            // PickSegmentsToPair moved it, so PairRestSegments continues from there.
            FSplitSegmenter.JumpTo = SecondStartOfSegment;
            return Next;
        }

        protected bool ValidPairFound(int largestPriorSplit, int currentSplit)
        {
            return largestPriorSplit + currentSplit >= FJur.MinPairedSleeperSize;
        }

        /// <summary>
        /// Same log walk as the other splitting builder; FinalizeWindow then weighs the succeeding
        /// full rest before pairing.
        /// </summary>
        public void BuildRestTimelines(int endOfAuditRange)
        {
            Clear();
            DoesValidPairExist = false;
            FTimestamp = endOfAuditRange;
            FEndOfPrecedingFullRest = FLogData.Start;
            FEndOfSucceedingFullRest = CalculateEndOfSucceedingFullRest();
            FStartOfSucceedingFullRest = CalculateStartOfSucceedingFullRest();
            InitializeWindow();
            FLogData.JumpTo = BeginningOfWindow();
            LargestSplit = FInitialSplitSize;
            this.ConsecutiveSplitRest = 0;
            bool EOT = false;
            while (!EOT)
            {
                ProcessSegment();
                EOT = (FLogData.Finish >= endOfAuditRange) || (FLogData.Finish >= EndOfWindow()) || (FLogData.Finish >= int.MaxValue);
                FLogData.Next();
            }
            NoteQualifiedSplitFromConsecutiveRest();
            FinalizeWindow();
            PairRestSegments();
            FLogData.JumpTo = FEndOfPrecedingFullRest;
        }

        public void Clear()
        {
            FLogData.ShiftRestTimeline.Clear();
            FLogData.SplitRestTimeline.Clear();
        }
    }
    class TRestTimelineBuilderFactory
    {
        /// <summary>
        /// One-based substring: a null string or a count of zero or less gives empty, an index
        /// below 1 is treated as 1, and the result is clipped to the string. Example:
        /// Copy("abcdef", 5, 3) gives "ef".
        /// </summary>
        private static string Copy(string s, int index, int count)
        {
            if (s == null || count <= 0)
                return string.Empty;
            int start = index < 1 ? 0 : index - 1;
            if (start >= s.Length)
                return string.Empty;
            return s.Substring(start, Math.Min(count, s.Length - start));
        }

        /// <summary>
        /// Tests in order: RestType 0; then a name starting with CAN in any case together with
        /// revision "(07)"; then MinPrimarySplitRestSize 0; anything else gets the 2005 builder. A
        /// null name fails the CAN test.
        /// </summary>
        static public IRestTimelineBuilder GetRestTimelineBuilder(TLogData aLogData,TJurisdiction aJurisdiction)
        {
            if (aJurisdiction.RestType == 0)
                return new TRestTimelineBuilderWithoutSplits(aLogData, aJurisdiction);
            else
              if ((Copy(aJurisdiction.Name, 1, 3).ToUpper() == "CAN") &&
                (aJurisdiction.RevisionName == "(07)"))
                return new TRestTimelineBuilderCanada2007(aLogData, aJurisdiction);
            else
                if (aJurisdiction.MinPrimarySplitRestSize == 0)
                    return new TRestTimelineBuilder2003(aLogData, aJurisdiction);
                else
                    return new TRestTimelineBuilder2005(aLogData, aJurisdiction);
        }
    }
}
