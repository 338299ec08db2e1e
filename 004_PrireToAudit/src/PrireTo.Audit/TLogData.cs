/*
 * Presents a log as one cursor over parallel timelines and answers rest questions at the cursor.
 * The timelines cover anchor, duty, jurisdiction, oil field, deferral, shift extension, split
 * rest, shift rest, speed limit, log start, log distance and short rest. The PublishData override
 * copies the values at the current position into fields, and most properties read those copies.
 * The search methods move the cursor with Prior and Next to find where a rest begins or ends or
 * how long it lasts. While walking they switch off LogStartTimeline.Shared, and they restore both
 * that flag and the cursor position before returning.
 */
using System;

namespace PrireTo.Audit
{
    internal class TLogData : TTimeSegmenter, IDisposable
    {
        /// <summary>
        /// Named integer codes, plus the seconds in one day (24 × 60 × 60).
        /// </summary>
        internal const int DISOff = 0, DISSleeper = 1, DISD2 = 2, SecondsInADay = 86400;
        #region "class vars and protected method definitions"

        private bool FHasSomeDriving;
        private string FDriverDrivingType;
        private bool FDeferralDayRequired;
        protected bool FAtOilField;
        protected bool FAtStartOfLog;
        /// <summary>
        /// Like the other cached fields, holds the value from the last PublishData run until it
        /// runs again.
        /// </summary>
        protected int FDutyStatus;
        protected string FJurisCode;
        protected bool FShiftExtended;
        protected int FShiftRestType;
        protected float FSpeedLimit;
        protected int FSplitRestType;
        protected int FDeferralDay;

        /// <summary>
        /// Walks back over contiguous segments with status 1 or 2 (a no-data segment ends the walk)
        /// and returns the Start of the earliest one. It returns Int32.MinValue when the cursor is
        /// not in such rest, or when the walk reaches the segment starting at Int32.MinValue.
        /// </summary>
        private int FindBeginningOfRest()
        {
            int initialPos;
            bool initialLogStartTimelineSharedVal;
            int restStartTimestamp = Int32.MinValue;
            int previousOffTime = Int32.MinValue;
            previousOffTime = int.MinValue;
            // Shared is off only during the walk; it is restored below together with the cursor
            // through JumpTo.
            initialLogStartTimelineSharedVal = LogStartTimeline.Shared;
            LogStartTimeline.Shared = false;
            initialPos = Start;

            if (IsRest(false))
            {
                while (IsRest(false) && Start > Int32.MinValue)
                {
                    previousOffTime = Start;
                    Prior();
                }
                if (Start > Int32.MinValue)
                    restStartTimestamp = previousOffTime;
            }
            LogStartTimeline.Shared = initialLogStartTimelineSharedVal;
            JumpTo = initialPos;
            return restStartTimestamp;
        }

        private string GetDrivingType()
        {
            return FDriverDrivingType;
        }

        private void SetDriverDrivingType(string value)
        {
            FDriverDrivingType = value;
        }

        /// <summary>
        /// Reads the anchor timeline directly rather than a cached copy.
        /// </summary>
        protected int GetAnchor()
        {
            return AnchorTimeline.Timestamp;
        }

        /// <summary>
        /// Runs the base publish first, then snapshots each timeline's current value.
        /// </summary>
        protected override void PublishData()
        {
            base.PublishData();
            FDutyStatus = DutyTimeline.DutyStatus;
            FAtOilField = OilTimeline.AtOilField;
            FDeferralDay = DeferralTimeline.DeferralDay;
            // True when the log-start timeline's timestamp equals this segment's Start, or when
            // that timestamp is int.MaxValue. For example, a log start of 3600 gives true for
            // Start 3600 and false for Start 7200.
            FAtStartOfLog = LogStartTimeline.Timestamp != this.Start ? LogStartTimeline.Timestamp == int.MaxValue : true;
            FJurisCode = JurisdictionTimeline.JurisCode;
            FShiftExtended = ShiftExtTimeline.IsExtended;
            FSpeedLimit = SpeedLimitTimeline.Allowed;
            FShiftRestType = ShiftRestTimeline.RestType;
            FSplitRestType = SplitRestTimeline.RestType;
            FHasSomeDriving = DutyTimeline.HasSomeDriving;

        }

        /// <summary>
        /// Replaces every anchor moment with a single one at value and positions the anchor
        /// timeline on it.
        /// </summary>
        protected void SetAnchor(int value)
        {
            TMoment newMoment = new TMoment();
            newMoment.Timestamp = value;
            AnchorTimeline.Clear();
            AnchorTimeline.Insert(newMoment);
            AnchorTimeline.MoveOnOrAfter(value);
        }
        #endregion "class vars and protected method definitions"

        #region "dispose methods"
        protected bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposed)
            {
                if (disposing)
                {

                }
                FLogData = null;
            }
        }
        #endregion "dispose methods"

        /// <summary>
        /// FLogData is pointed at this object, so IsSplittableRest reads this instance's own cached
        /// AtOilField. Timelines are registered after Initialize: the first eight with true and the
        /// last four with false.
        /// </summary>
        public TLogData()
        {
            this.disposed = false;
            FLogData = this;
            Initialize();
            AddTimeline(this.AnchorTimeline, true);
            AddTimeline(this.DutyTimeline, true);
            AddTimeline(this.JurisdictionTimeline, true);
            AddTimeline(this.OilTimeline, true);
            AddTimeline(this.DeferralTimeline, true);
            AddTimeline(this.ShiftExtTimeline, true);
            AddTimeline(this.SplitRestTimeline, true);
            AddTimeline(this.ShiftRestTimeline, true);
            AddTimeline(this.SpeedLimitTimeline, false);
            AddTimeline(this.LogStartTimeline, false);
            AddTimeline(this.LogDistanceTimeline, false);
            AddTimeline(this.ShortRestTimeline, false);
            FHasSomeDriving = false;

            FDeferralDayRequired = false;
            // Default driving type until DriverDrivingType is set.
            FDriverDrivingType = "R";
        }

        /// <summary>
        /// Counts no-data as rest and returns the Start of the first non-rest segment after the
        /// prior minimum rest. If the cursor is in rest, it first walks back past that rest. When
        /// the rest reaches back to the segment starting at Int32.MinValue, the result is
        /// Int32.MinValue.
        /// </summary>
        public int FindEndOfPriorMinRest(int minRestSize)
        {
            int i;
            bool initialLogStartTimelineSharedVal, foundEarliest;
            int nextOnDutyTime = Int32.MaxValue;
            foundEarliest = false;
            initialLogStartTimelineSharedVal = LogStartTimeline.Shared;
            LogStartTimeline.Shared = false;
            i = Start;
            if (IsRest(true))
            {
                while (IsRest(true) && Start > Int32.MinValue)
                    Prior();
                if (IsRest(true))
                {
                    nextOnDutyTime = Int32.MinValue;
                    foundEarliest = true;
                }
            }

            if (!foundEarliest)
            {
                // Called with the cursor where the walk above stopped, or at the original position
                // if it was not in rest. The forward steps then pass any rest segments, so Start
                // ends where duty resumes.
                FindPriorMinRest(minRestSize);
                while (IsRest(true))
                {
                    Next();
                }
                nextOnDutyTime = Start;
            }
            LogStartTimeline.Shared = initialLogStartTimelineSharedVal;
            JumpTo = i;
            return nextOnDutyTime;
        }

        /// <summary>
        /// Mirror of FindEndOfPriorMinRest in the forward direction. It returns the Finish of the
        /// last non-rest segment before the next minimum rest, or Int32.MaxValue when the cursor's
        /// rest runs to the segment finishing at Int32.MaxValue. When the cursor is in rest,
        /// FindNextMinRest is called from the first non-rest segment after it.
        /// </summary>
        public int FindBeginningOfNextMinRest(int minRestSize)
        {
            int i;
            bool initialLogStartTimelineSharedVal, foundOnDuty;
            int nextOnDutyTime = Int32.MaxValue;
            foundOnDuty = false;
            initialLogStartTimelineSharedVal = LogStartTimeline.Shared;
            LogStartTimeline.Shared = false;
            i = Start;
            if (IsRest(true))
            {
                while (IsRest(true) && Finish < Int32.MaxValue)
                    Next();
                if (IsRest(true))
                {
                    nextOnDutyTime = Int32.MaxValue;
                    foundOnDuty = true;
                }
            }

            if (!foundOnDuty)
            {
                FindNextMinRest(minRestSize);
                while (IsRest(true))
                {
                    Prior();
                }
                nextOnDutyTime = Finish;
            }
            LogStartTimeline.Shared = initialLogStartTimelineSharedVal;
            JumpTo = i;
            return nextOnDutyTime;
        }

        /// <summary>
        /// Statuses 1 and 2 are always rest. Status 0 counts as rest only when allowNoData is true,
        /// and any other status is never rest.
        /// </summary>
        public bool IsRest(bool allowNoData = true)
        {
            bool Result = DutyStatus == 1 || DutyStatus == 2;
            if (!Result && allowNoData) Result = DutyStatus == 0;
            return Result;
        }

        /// <summary>
        /// Status 2 always qualifies; status 1 qualifies only when allowSplittableOffDuty is true
        /// and the cached AtOilField of FLogData is true.
        /// </summary>
        public bool IsSplittableRest(bool allowSplittableOffDuty)
        {
            bool Result = DutyStatus == 2;
            if (!Result && allowSplittableOffDuty) Result = DutyStatus == 1 && FLogData.AtOilField;
            return Result;
        }

        /// <summary>
        /// Same walk as FindBeginningOfRest, but over splittable rest. It returns the Start of the
        /// earliest contiguous splittable segment, or Int32.MinValue when the cursor is not in one
        /// or the walk reaches the segment starting at Int32.MinValue.
        /// </summary>
        public int FindBeginningOfSplittableRest(bool allowSplittableOffDuty)
        {
            int i, restStart;
            bool initialLogStartTimelineSharedVal;
            int restStartTimestamp = Int32.MinValue;
            initialLogStartTimelineSharedVal = LogStartTimeline.Shared;
            LogStartTimeline.Shared = false;
            i = Start;
            restStart = Start;
            if (IsSplittableRest(allowSplittableOffDuty))
            {
                while (IsSplittableRest(allowSplittableOffDuty) && Start > Int32.MinValue)
                {
                    restStart = Start;
                    Prior();
                }
                if (Start > Int32.MinValue)
                    restStartTimestamp = restStart;
            }

            LogStartTimeline.Shared = initialLogStartTimelineSharedVal;
            JumpTo = i;
            return restStartTimestamp;
        }

        /// <summary>
        /// Returns 0 when the cursor starts after endOfTime or is not in splittable rest. Otherwise
        /// the length runs from the rest's start to the Start of the first later segment that is
        /// not splittable, capped at endOfTime. Example: rest from 1000, next duty at 5000 and
        /// endOfTime 4000 give 4000 - 1000 = 3000.
        /// </summary>
        public int FindLengthOfSplittableRest(int endOfTime, bool allowSplittableOffDuty)
        {
            int i, restStart, restEndPadded, restEnd;
            bool initialLogStartTimelineSharedVal;
            int length = 0;
            if (Start > endOfTime) return length;
            initialLogStartTimelineSharedVal = LogStartTimeline.Shared;
            LogStartTimeline.Shared = false;

            i = Start;
            // This call restores the cursor, so the forward walk below starts from the original
            // segment.
            restStart = FindBeginningOfSplittableRest(allowSplittableOffDuty);
            if (restStart > Int32.MinValue)
            {
                while (IsSplittableRest(allowSplittableOffDuty) && Start < endOfTime)
                {
                    Next();
                }
                restEndPadded = Start;
                if (Start > endOfTime)
                    restEndPadded = endOfTime; // so we don't count off duty after midnight
                length = restEndPadded - restStart;
            }
            LogStartTimeline.Shared = initialLogStartTimelineSharedVal;
            JumpTo = i;
            return length;
        }

        /// <summary>
        /// Same as FindLengthOfSplittableRest, but the rest is status 1 or 2, and a no-data segment
        /// ends it.
        /// </summary>
        public int FindLengthOfRest(int endOfTime)
        {
            int i, restStart, restEndPadded, restEnd;
            bool initialLogStartTimelineSharedVal;
            int length = 0;

            if (Start > endOfTime) return length;
            initialLogStartTimelineSharedVal = LogStartTimeline.Shared;
            LogStartTimeline.Shared = false;

            i = Start;
            restStart = FindBeginningOfRest();
            if (restStart > Int32.MinValue)
            {
                while (IsRest(false) && Start < endOfTime)
                {
                    Next();
                }
                restEndPadded = Start;
                if (Start > endOfTime)
                    restEndPadded = endOfTime; // so we don't count off duty after midnight
                length = restEndPadded - restStart;
            }
            LogStartTimeline.Shared = initialLogStartTimelineSharedVal;
            JumpTo = i;
            return length;
        }

        /// <summary>
        /// Sets the same field as the DriverDrivingType setter.
        /// </summary>
        public void SetDrivingType_ONLY_USE_ForTesting(string DrivingType)
        {
            FDriverDrivingType = DrivingType;
        }

        #region "properties"
        /// <summary>
        /// The getter reads the live anchor timeline; the setter goes through SetAnchor.
        /// </summary>
        public int Anchor
        {
            get
            {
                return GetAnchor();
            }
            set
            {
                SetAnchor(value);
            }
        }
        public bool AtOilField
        {
            get
            {
                return FAtOilField;
            }
        }

        public int DeferralDay
        {
            get
            {
                return FDeferralDay;
            }
        }

        public bool DeferralDayRequired
        {
            get
            {
                return FDeferralDayRequired;
            }
            set
            {
                FDeferralDayRequired = value;
            }
        }
        public bool AtStartOfLog
        {
            get
            {
                return FAtStartOfLog;
            }
        }

        public int DutyStatus
        {
            get
            {
                return FDutyStatus;
            }
        }

        public string JurisCode
        {
            get
            {
                return FJurisCode;
            }
        }

        public bool ShiftExtended
        {
            get
            {
                return FShiftExtended;
            }
        }

        public int ShiftRestType
        {
            get
            {
                return FShiftRestType;
            }
        }

        public float SpeedLimit
        {
            get
            {
                return FSpeedLimit;
            }
        }

        public int SplitRestType
        {
            get
            {
                return FSplitRestType;
            }
        }

        public bool HasSomeDriving
        {
            get
            {
                return FHasSomeDriving;
            }
        }
        public string DriverDrivingType
        {
            get
            {
                return GetDrivingType();
            }
            set
            {
                SetDriverDrivingType(value);
            }
        }
        #endregion "properties"

        #region "MetaClass methods"
        /// <summary>
        /// Singleton factory that reports TLogData as its type and builds instances with the
        /// parameterless constructor.
        /// </summary>
        new public class MetaClass : TTimeSegmenter.MetaClass
        {
            internal static readonly MetaClass fInstance = new MetaClass();

            public MetaClass()
            {
            }

            public static MetaClass Instance
            {
                get
                {
                    return fInstance;
                }
            }

            public override Type ActualType
            {
                get
                {
                    return typeof(TLogData);
                }
            }

            public override object @new()
            {
                return new TLogData();
            }
        }

        public override TTimeSegmenter.MetaClass GetMetaClass()
        {
            return TLogData.MetaClass.fInstance;
        }
        #endregion "MetaClass methods"
    }
}
