/*
 * Observes a duty timeline and an anchor timeline and turns the span they cover into a sequence of
 * log-start timestamps spaced one TAuditGlobal.cDate apart. The two-argument constructor clears
 * the boundaries and attaches to both subjects, and Update widens the boundaries from each
 * reported earliest/latest pair. MoveOnOrAfter, MoveOnOrBefore, Prior and Next place the cursor on
 * a log start from __Global.GetLogStartForTimestamp. They clamp to int.MinValue or int.MaxValue
 * when the result falls outside the span or near the integer limits.
 */
using System;

namespace PrireTo.Audit
{
    class TLogStartTimeline : TTimelineObserver, IDisposable
    {
        protected int FTimestamp;
        protected bool disposed;
        public TDutyTimeline DutyTimelineSubject;
        public TAnchorTimeline AnchorTimelineSubject;
        /// <summary>
        /// These are public fields as well as properties, so writing the fields directly skips the
        /// setters' filtering of int.MinValue and int.MaxValue.
        /// </summary>
        public int FEarliestLogStartBoundary;
        public int FLatestLogStartBoundary;




        void SetEarliestLogStartBoundary(int Value)
        {
            if (Value > int.MinValue)
                FEarliestLogStartBoundary = Value;
        }


        void SetLatestLogStartBoundary(int Value)
        {
            if (Value < int.MaxValue)
                FLatestLogStartBoundary = Value;
        }


        protected override int GetTimestamp()
        {
            return FTimestamp;
        }


        protected virtual void SetTimestamp(int value)
        {
            FTimestamp = value;
        }


        protected void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                }
                DutyTimelineSubject = null;
                AnchorTimelineSubject = null;
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }


        public TLogStartTimeline()
        {
        }
       


        public TLogStartTimeline(TDutyTimeline aDutyTimelineSubject, TAnchorTimeline aAnchorTimelineSubject)
        {
            // Clear runs first so the boundaries hold the empty sentinels before attaching. Both
            // subjects must be non-null, since Attach is called on each.
            Clear();
            disposed = false;
            DutyTimelineSubject = aDutyTimelineSubject;
            DutyTimelineSubject.Attach(this);
            AnchorTimelineSubject = aAnchorTimelineSubject;
            AnchorTimelineSubject.Attach(this);
        }


        public override void Clear()
        {
            base.Clear();
            // Earliest at int.MaxValue and latest at int.MinValue form an empty span, and the
            // first Update replaces both ends.
            FEarliestLogStartBoundary = int.MaxValue;
            FLatestLogStartBoundary = int.MinValue;
        }


        public override void MoveOnOrAfter(int searchTs)
        {
            int temp;

            // A search before the first log start snaps forward to it. A search up to one cDate
            // past the last boundary's log start moves to the nearest log start on or after it.
            // Anything later, or too close to int.MaxValue to step, gives int.MaxValue.
            if (searchTs < __Global.GetLogStartForTimestamp(EarliestLogStartBoundary, LogStartTime))
                Timestamp = __Global.GetLogStartForTimestamp(EarliestLogStartBoundary, LogStartTime);
            else
                if ((searchTs <= __Global.GetLogStartForTimestamp(LatestLogStartBoundary, LogStartTime) + TAuditGlobal.cDate) && (__Global.EsTimestampDiff(searchTs, int.MaxValue) >= TAuditGlobal.cDate))
                {
                    temp = __Global.GetLogStartForTimestamp(searchTs, LogStartTime);
                    // GetLogStartForTimestamp may return a point before searchTs; adding one cDate
                    // moves on to the following log start, so the result is never before the
                    // search.
                    if (temp < searchTs)
                        temp += TAuditGlobal.cDate;
                    Timestamp = temp;
                }
                else
                    Timestamp = int.MaxValue;
        }


        public override void MoveOnOrBefore(int searchTs)
        {
            // Only the earliest boundary is checked here. A search before the first log start, or
            // within one cDate of int.MinValue, gives int.MinValue.
            if ((searchTs >= __Global.GetLogStartForTimestamp(EarliestLogStartBoundary, LogStartTime)) && (__Global.EsTimestampDiff(searchTs, int.MinValue) >= TAuditGlobal.cDate))
                Timestamp = __Global.GetLogStartForTimestamp(searchTs, LogStartTime);
            else
                Timestamp = int.MinValue;
        }


        public override void Prior()
        {
            // The step back is taken only when EsTimestampDiff puts the timestamp at least one
            // cDate from int.MinValue; otherwise the cursor pins to int.MinValue instead of
            // subtracting.
            if (__Global.EsTimestampDiff(FTimestamp, int.MinValue) < TAuditGlobal.cDate)
                Timestamp = int.MinValue;
            else
                Timestamp = FTimestamp - TAuditGlobal.cDate;
        }


        public override void Next()
        {
            // Mirror of Prior, but a distance of exactly one cDate already pins to int.MaxValue.
            if (__Global.EsTimestampDiff(FTimestamp, int.MaxValue) <= TAuditGlobal.cDate)
                Timestamp = int.MaxValue;
            else
                Timestamp = FTimestamp + TAuditGlobal.cDate;
        }


        internal override void Update(int earliest, int latest)
        {
            // Boundaries only widen: Update(100, 200) followed by Update(50, 150) leaves 50 and
            // 200. A boundary of 0, as the parameterless constructor leaves it, counts as unset
            // and is replaced.
            if ((earliest < EarliestLogStartBoundary) || (EarliestLogStartBoundary == 0))
                EarliestLogStartBoundary = earliest;
            if ((latest > LatestLogStartBoundary) || (LatestLogStartBoundary == 0))
                LatestLogStartBoundary = latest;
        }


        public int Timestamp
        {
            get
            { 
              return GetTimestamp(); 
            }
            set
            { 
              SetTimestamp(value); 
            }
        }


        public int EarliestLogStartBoundary
        {
            get
            { 
                return FEarliestLogStartBoundary; 
            }
            set
            { 
                SetEarliestLogStartBoundary(value); 
            }
        }


        public int LatestLogStartBoundary
        {
            get
            { 
              return FLatestLogStartBoundary; 
            }
            set
            { 
              SetLatestLogStartBoundary(value); 
            }
        }


        public override TTimeline.MetaClass GetMetaClass()
        {
          return TLogStartTimeline.MetaClass.fInstance;
        }




    public class MetaClass : TTimelineObserver.MetaClass
    {
      internal static readonly TLogStartTimeline.MetaClass fInstance;

      public MetaClass()
      {
      }

      public static TLogStartTimeline.MetaClass Instance
      {
        get
        {
          return TLogStartTimeline.MetaClass.fInstance;
        }
      }

      public override Type ActualType
      {
        get
        {
          return typeof (TLogStartTimeline);
        }
      }

      static MetaClass()
      {
        TLogStartTimeline.MetaClass.fInstance = new TLogStartTimeline.MetaClass();
      }

      public override object @new()
      {
        return new TLogStartTimeline();
      }

      public object @new(TDutyTimeline aDutyTimelineSubject, TAnchorTimeline aAnchorTimelineSubject)
      {
        return new TLogStartTimeline(aDutyTimelineSubject, aAnchorTimelineSubject);
      }
    }
  }
}
