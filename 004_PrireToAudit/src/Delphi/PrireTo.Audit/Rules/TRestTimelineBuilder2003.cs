/*
 * Builds two rest timelines on the log data, the shift rest timeline and the split rest timeline,
 * for the window between the end of a preceding full rest and the start of the next full rest.
 * BuildRestTimelines drives the work. It takes the window boundaries from the log cursor, scans
 * the rest before the window, then walks the window collecting runs of splittable rest into
 * RTSplit segments. It then scans the succeeding full rest and finally pairs split segments
 * through a segmenter that reads the same split timeline. The methods share the log cursor and the
 * running fields LargestSplit, ConsecutiveSplitRest and DoesValidPairExist.
 */
using System;
using System.Linq;
using PrireTo.Audit;

namespace PrireTo.Audit
{
	class TRestTimelineBuilder2003 : IRestTimelineBuilder, IDisposable
	{
		/// <summary>
		/// Window boundaries as log timestamps, set by BuildRestTimelines; the end of the
		/// succeeding full rest is computed first because its start is found by stepping back from
		/// it.
		/// </summary>
		private int FEndOfPrecedingFullRest;
		private int FEndOfSucceedingFullRest;
		private int FStartOfSucceedingFullRest;
		private TJurisdiction FJur;
		private TLogData FLogData;
		private int FInitialSplitSize;
		private TTimelineSegmenter FSplitSegmenter;
		/// <summary>
		/// The audit end passed to BuildRestTimelines; EndOfRange caps scans at the earlier of this
		/// and the succeeding rest's end.
		/// </summary>
		private int FTimestamp;

		/// <summary>
		/// Length of the open run of splittable rest; zero means no run is open, so the next
		/// splittable segment sets StartOfSplit.
		/// </summary>
		private int ConsecutiveSplitRest;
		private bool DoesValidPairExist;
		/// <summary>
		/// Longest split seen so far, held below MinFullRestSize by TrackLargestSplit.
		/// </summary>
		private int LargestSplit;
		private int StartOfSplit;

		/// <summary>
		/// int.MinValue and int.MaxValue act as open ends, and a boundary equal to either is not
		/// written. The start gets RestType and the finish gets 0.
		/// </summary>
		private void AddSegment(TRestTimeline timeline, int aStartOfSplit, int finishOfSplit, int RestType)
		{
			if (aStartOfSplit > int.MinValue)
			{
				timeline.Modify(aStartOfSplit, RestType);
			}
			if (finishOfSplit < int.MaxValue)
			{
				timeline.Modify(finishOfSplit, 0);
			}
		}

		/// <summary>
		/// Finds the longest run of splittable rest, with off duty included, from the start of the
		/// succeeding full rest up to EndOfRange. If that run plus LargestSplit reaches
		/// MinPairedSleeperSize, a pair exists. When a pair exists and the full rest ends inside
		/// the audit range, the whole succeeding rest is added as an RTSplit segment.
		/// </summary>
		private void ProcessSucceedingFullRestForSplit(int endOfAuditRange)
		{
			int oldPosition = FLogData.Start;
			FLogData.JumpTo = FStartOfSucceedingFullRest;

			int splitMegasleeper = 0;
			int currentSplit = 0;

			bool finished = false;
			while (!finished)
			{
				if (IsSplittableRest(true)) currentSplit += FLogData.Length;
				else
				{
					if (currentSplit > splitMegasleeper)
						splitMegasleeper = currentSplit;
					currentSplit = 0;
				}

				// The end test runs before Next, so the segment that starts at or past the range
				// end is still counted.
				if (FLogData.Start >= EndOfRange()) finished = true;

				FLogData.Next();		
			}
			// A run still open when the loop stops never reached the reset branch, so it is
			// compared here.
			if (currentSplit > splitMegasleeper) //update if needed, for final
				splitMegasleeper = currentSplit;

			FLogData.JumpTo = oldPosition;

			if (!DoesValidPairExist && splitMegasleeper + LargestSplit >= FJur.MinPairedSleeperSize)
				DoesValidPairExist = true;
			if (DoesValidPairExist && FEndOfSucceedingFullRest <= endOfAuditRange)
			{
				// Stepping back one segment from the rest's end and moving to the start of that
				// rest gives where the succeeding full rest begins, as in
				// CalculateStartOfSucceedingFullRest.
				FLogData.JumpTo = FEndOfSucceedingFullRest;
				FLogData.Prior();
				FLogData.MoveToStartOfCurrentRest();
				AddSplitSegment(FLogData.Start, FEndOfSucceedingFullRest, TRestType.RTSplit);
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
		
		/// <summary>
		/// Searches forward for the next rest of at least MinFullRestSize, moves off it and returns
		/// that position; the cursor is restored afterwards.
		/// </summary>
		private int CalculateEndOfSucceedingFullRest()
		{
			int oldPosition = FLogData.Start;

			FLogData.FindNextMinRest(FJur.MinFullRestSize);

			// Clip rest
			FLogData.MoveOffRest(1);

			// If the cursor is still on an off, D2 or sleeper status after MoveOffRest, it steps
			// one segment further.
			switch (FLogData.DutyStatus) 
			{
				case TLogData.DISOff:
				case TLogData.DISD2:
				case TLogData.DISSleeper:
					FLogData.Next();
					break;
			}

			int retVal = FLogData.Start;

			FLogData.JumpTo = oldPosition;

			return retVal;		
		}

		private int CalculateStartOfSucceedingFullRest()
		{
			int oldPosition = FLogData.Start;

			FLogData.JumpTo = FEndOfSucceedingFullRest;
			FLogData.Prior();
			FLogData.MoveToStartOfCurrentRest();

			int retVal = FLogData.Start;

			FLogData.JumpTo = oldPosition;

			return retVal;
		}
		
		private int EndOfRange()
		{
			if (FTimestamp < FEndOfSucceedingFullRest) return FTimestamp;
			else return FEndOfSucceedingFullRest;
		}
		
		/// <summary>
		/// D2 always counts. Off duty counts only when noDataIsSplittable is true, and sleeper
		/// counts only when the jurisdiction allows splitable off duty and the segment is at an oil
		/// field. The preceding-rest scan passes false, so plain off duty breaks a run there.
		/// </summary>
		private bool IsSplittableRest(bool noDataIsSplittable)
		{
			bool retVal = (FLogData.DutyStatus == TLogData.DISD2) || (noDataIsSplittable && (FLogData.DutyStatus == TLogData.DISOff));
			if (!retVal && FJur.SplitableOffDuty) retVal = (FLogData.DutyStatus == TLogData.DISSleeper) && FLogData.AtOilField;
			
			return retVal;
		}

		private void ProcessSegment()
		{
			ProcessShiftSegment();
		}
		
		/// <summary>
		/// Example: with MinFullRestSize 36000, a 40000 split leaves LargestSplit at 35999.
		/// </summary>
		private void TrackLargestSplit(int currentSplitSize)
		{
			if (currentSplitSize > LargestSplit) LargestSplit = currentSplitSize;
			if (LargestSplit >= FJur.MinFullRestSize) LargestSplit = FJur.MinFullRestSize - 1;
		}

		protected int BeginningOfWindow()
		{
			return FEndOfPrecedingFullRest;
		}

		protected int EndOfWindow()
		{
			return FStartOfSucceedingFullRest;
		}

		protected void FinalizeWindow()
		{
			ProcessSucceedingFullRestForSplit(FTimestamp);
		}

		protected void InitializeWindow()
		{
			ProcessPrecedingFullRestForSplit();
		}
		
		/// <summary>
		/// A finished run of at least MinSplitRestSize becomes an RTSplit segment from StartOfSplit
		/// to the cursor, but only while the cursor is before the succeeding full rest. The run is
		/// tested against LargestSplit for a valid pair before it updates LargestSplit.
		/// </summary>
		protected void NoteQualifiedSplitFromConsecutiveRest()
		{
			// Only invoke when finishing the split
			if (ConsecutiveSplitRest >= FJur.MinSplitRestSize)
			{
				if (FLogData.Start < FStartOfSucceedingFullRest) AddSplitSegment(StartOfSplit, FLogData.Start, TRestType.RTSplit);
				if (LargestSplit + ConsecutiveSplitRest >= FJur.MinPairedSleeperSize)  DoesValidPairExist = true;
				TrackLargestSplit(ConsecutiveSplitRest);
			}
		}

		/// <summary>
		/// Walks the split timeline forward from the window start. When a typed segment's length
		/// plus LargestSplit reaches MinPairedSleeperSize, earlier segments back to pos are
		/// searched for a partner, and pos moves to the boundary returned. Any other typed segment
		/// feeds TrackLargestSplit, and RTNone segments are skipped. The loop ends after the
		/// segment whose finish is int.MaxValue.
		/// </summary>
		protected void PairRestSegments()
		{
			int pos = FEndOfPrecedingFullRest;
			FSplitSegmenter.JumpTo = FEndOfPrecedingFullRest;
			LargestSplit = FInitialSplitSize;
			bool finished = false;
			while (!finished)
			{
				finished = (FSplitSegmenter.Finish >= int.MaxValue);
				if ((FSplitSegmenter.Timeline as TRestTimeline).RestType != TRestType.RTNone)
					if (ValidPairFound(LargestSplit, FSplitSegmenter.Length))
					{
						pos = ProcessSplitsBetweenBoundaries(pos);
						LargestSplit = FSplitSegmenter.Length;
					}
				else TrackLargestSplit(FSplitSegmenter.Length);
				FSplitSegmenter.Next();
			}

		}
		
		/// <summary>
		/// Marks the largest partner as RTMegasleeper on the shift timeline. Split types are
		/// written only when the current split begins before the window end. The current split
		/// becomes RTSplitNear2, and the nearest partner becomes RTSplitNear3 if it is already
		/// RTSplitNear2, otherwise RTSplitNear.
		/// </summary>
		protected void PickSegmentsToPair(int posOfCurrent, int endOfCurrent, int posOfLargest, int posOfNearest)
		{
			FSplitSegmenter.JumpTo = posOfLargest;
			AddShiftSegment(FSplitSegmenter.Start, FSplitSegmenter.Finish, TRestType.RTMegasleeper);

			if (posOfCurrent < EndOfWindow())
			{
				AddSplitSegment(posOfCurrent, endOfCurrent, TRestType.RTSplitNear2);
				FSplitSegmenter.JumpTo = posOfNearest;
				if ((FSplitSegmenter.Timeline as TRestTimeline).RestType == TRestType.RTSplitNear2)
					AddSplitSegment(FSplitSegmenter.Start, FSplitSegmenter.Finish, TRestType.RTSplitNear3);
				else
					AddSplitSegment(FSplitSegmenter.Start, FSplitSegmenter.Finish, TRestType.RTSplitNear);
			}
		}
		
		/// <summary>
		/// The run grows only for segments starting before the succeeding full rest; any
		/// non-splittable segment closes it.
		/// </summary>
		protected void ProcessShiftSegment()
		{
			if (IsSplittableRest(true))
			{
				if (ConsecutiveSplitRest == 0) StartOfSplit = FLogData.Start;
				if (FLogData.Start < FStartOfSucceedingFullRest) ConsecutiveSplitRest += FLogData.Length;
			}
			else
			{
				NoteQualifiedSplitFromConsecutiveRest();
				ConsecutiveSplitRest = 0;
			}
		}
		
		/// <summary>
		/// Scans backward from the segment before the current split down to earliestBoundary. A
		/// partner must reach minimumRequiredMegasleeper, which is the paired size minus the
		/// current length but never below MinSplitRestSize. For example, with paired size 36000,
		/// current 7200 and MinSplitRestSize 7200, a partner needs 28800. The first qualifier met,
		/// the nearest, sets nearestSplitPos and the returned boundary, while pos ends on the
		/// largest qualifier.
		/// </summary>
		protected int ProcessSplitsBetweenBoundaries(int earliestBoundary)
		{
			LargestSplit = 0;

			int minimumRequiredMegasleeper;
			int foundSplitPos;
			int pos = int.MinValue;
			int nearestSplitPos = int.MinValue;
			int currentSplit;

			foundSplitPos = earliestBoundary;

			currentSplit = FSplitSegmenter.Start;
			int finish = FSplitSegmenter.Finish;

			minimumRequiredMegasleeper = FJur.MinPairedSleeperSize - FSplitSegmenter.Length;

			if (minimumRequiredMegasleeper < FJur.MinSplitRestSize) minimumRequiredMegasleeper = FJur.MinSplitRestSize;

			FSplitSegmenter.Prior();
			bool finished = false;
			while (!finished)
			{
				if ((FSplitSegmenter.Timeline as TRestTimeline).RestType != TRestType.RTNone)
				{
					if (foundSplitPos == earliestBoundary && FSplitSegmenter.Length >= minimumRequiredMegasleeper)
					{
						// Process this split
						nearestSplitPos = FSplitSegmenter.Start;
						foundSplitPos = FSplitSegmenter.Finish;
					}				
					TrackLargestSplit(FSplitSegmenter.Length);
					if (FSplitSegmenter.Length == LargestSplit && FSplitSegmenter.Length >= minimumRequiredMegasleeper)
						pos = FSplitSegmenter.Start;
				}
				if (FSplitSegmenter.Start <= earliestBoundary) finished = true;
				FSplitSegmenter.Prior();
			}
			// With no qualifying partner nothing is marked, and earliestBoundary is returned
			// unchanged.
			if (pos > int.MinValue) PickSegmentsToPair(currentSplit, finish, pos, nearestSplitPos);

			int retVal = foundSplitPos;

			// Restores the segmenter to the current split so PairRestSegments continues from it.
			FSplitSegmenter.JumpTo = currentSplit;

			return retVal;
		}

		protected bool ValidPairFound(int largestPriorSplit, int currentSplit)
		{
			return largestPriorSplit + currentSplit >= FJur.MinPairedSleeperSize;
		}

		public TRestTimelineBuilder2003(TLogData aLogData, TJurisdiction aJur)
		{
			FJur = aJur;
			FLogData = aLogData;
			FInitialSplitSize = 0;
			// The segmenter wraps the log's split timeline, so the segments added through
			// AddSplitSegment are the ones PairRestSegments walks.
			FSplitSegmenter = new TTimelineSegmenter(FLogData.SplitRestTimeline);
		}
		
		/// <summary>
		/// Walks backward through off, D2 and sleeper segments from FEndOfPrecedingFullRest. It
		/// stops at a non-rest status, at the log start, or once rest reaches MinFullRestSize with
		/// no splittable time. The longest splittable run becomes FInitialSplitSize. That run is
		/// added as RTSplit when the rest fell short of a full rest or held splittable time, and
		/// the run reaches MinSplitRestSize.
		/// </summary>
		public void ProcessPrecedingFullRestForSplit()
		{
			int oldPosition = FLogData.Start;
			FLogData.JumpTo = FEndOfPrecedingFullRest;
			FLogData.MoveOffRest(1);
			FLogData.Prior();

			int max, 
				currentSplitSize, 
				splitSegmentStart, 
				restTotal, 
				splitRestTotal;

			max = 0;
			currentSplitSize = 0;
			int prevSplitLength = int.MinValue;
			int prevSplitStart = int.MinValue;
			int splitRunStart = int.MinValue;
			splitSegmentStart = int.MinValue;
			restTotal = 0;
			splitRestTotal = 0;

			bool done = false;
			while (!done)
			{
				switch (FLogData.DutyStatus)
				{
					case TLogData.DISSleeper: 
					case TLogData.DISD2: 
					case TLogData.DISOff:
				
					// we may need to find size of sleeper rest as we go, since this isn't necessarily the last rest
					// segment it can span several of them similar to current megasleeper

					if (IsSplittableRest(false))
					{
						// Walking backward, a run's first segment is its latest one, so its finish
						// is the run's end; splitRunStart keeps moving to earlier starts.
						if (currentSplitSize == 0) splitSegmentStart = FLogData.Finish;
						splitRunStart = FLogData.Start;
						splitRestTotal += FLogData.Length;
						currentSplitSize += FLogData.Length;
					}
					else
					{
						if (currentSplitSize > max)
						{
							max = currentSplitSize;
							// prevSplitLength takes the run's end and prevSplitStart the finish of
							// the segment that broke the run; AddSplitSegment uses them as finish
							// and start.
							prevSplitLength = splitSegmentStart;
							prevSplitStart = FLogData.Finish;
						}
						currentSplitSize = 0;
					}

					restTotal += FLogData.Length;
				
					break;
				default:
					done = true;
					break;
				};

				if (FJur.MinFullRestSize <= restTotal && splitRestTotal == 0) done = true;

				if (FLogData.Start == int.MinValue) done = true;

				FLogData.Prior();
			}
			// A run still open at the scan's end never met a breaking segment, so its start comes
			// from splitRunStart.
			if (currentSplitSize > max)
			{
				max = currentSplitSize;
				prevSplitLength = splitSegmentStart;
				prevSplitStart = splitRunStart;
			}

			FInitialSplitSize = max;

			if (restTotal < FJur.MinFullRestSize || splitRestTotal != 0)
			if (max >= FJur.MinSplitRestSize)
				AddSplitSegment(prevSplitStart, prevSplitLength, TRestType.RTSplit);

			FLogData.JumpTo = oldPosition;
		}

		/// <summary>
		/// Expects the log cursor at the end of the preceding full rest, because that position
		/// becomes the window start; endOfAuditRange also stops the window walk.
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

			ConsecutiveSplitRest = 0;
			bool done = false;
			while (!done)
			{
				ProcessSegment();
				// Stops after the segment that reaches the audit end, the window end or the last
				// segment.
				done = ((FLogData.Finish >= endOfAuditRange) || (FLogData.Finish >= EndOfWindow()) || (FLogData.Finish >= int.MaxValue));
				FLogData.Next();
			}

			// Closes a run still open when the walk stopped.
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

		/// <summary>
		/// BuildRestTimelines overwrites this from the log cursor, so a value set here lasts only
		/// until the next build.
		/// </summary>
		public int EndOfPrecedingFullRest
		{
			get { return FEndOfPrecedingFullRest; }
			set { FEndOfPrecedingFullRest = value; }
		}

		public int EndOfSucceedingFullRest
		{
			get { return FEndOfSucceedingFullRest; }
			set { FEndOfSucceedingFullRest = value; }
		}

		/// <summary>
		/// Only drops the references; later calls would find them null.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// get rid of managed resources
				}
				// get rid of unmanaged resources
				FLogData = null;
				FJur = null;
				FSplitSegmenter = null;
			}
		}

		public void Dispose()
		{
			// Take yourself off the Finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected bool disposed = false;		
	}
}
