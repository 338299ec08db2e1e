/*
 * Keeps a cached list of boolean moments and reads the state at the current cursor slot. AddMoment
 * is the entry point: it removes any cached moment at the same timestamp, places the new one
 * through QuickAdd, then widens the cache boundaries. Change notification is switched off around
 * these steps.
 */
using System;
using System.Linq;

namespace PrireTo.Audit
{
    class TBooleanTimeline : TCachedTimeline
    {
        protected TBooleanMoment CurMoment()
        {
            return FMomentList[FCurMomentSlot] as TBooleanMoment;
        }


        protected virtual bool GetState()
        {
            // Outside the list, including a cursor of -1 or an empty list, the state reads as
            // false instead of throwing.
            if ((FCurMomentSlot >= 0) && (FCurMomentSlot < FMomentList.Count))
                return CurMoment().State;

            return false;
        }


        protected override TMoment NewMoment()
        {
          return new TBooleanMoment();
        }


        public void AddMoment(int aTimestamp, bool aState)
        {
            // The flag is set back to true at the end, whatever value it had before the call.
            FNotifyOfChanges = false;
            if (TimestampInCache(aTimestamp))
                DeleteRange(aTimestamp, aTimestamp);
            QuickAdd(aTimestamp, aState);
            UpdateCacheBoundaries(aTimestamp);
            FNotifyOfChanges = true;
        }


        /// <summary>
        /// Public here, but it neither removes a moment already at this timestamp nor updates cache
        /// boundaries; AddMoment does both.
        /// </summary>
        public void QuickAdd(int aTimestamp, bool aState)
        {
            TBooleanMoment vMoment;
            vMoment = new TBooleanMoment();
            vMoment.Timestamp = aTimestamp;
            vMoment.State = aState;
            // Timestamps at or after the latest cached one are appended with Add; older ones go
            // through Insert.
            if (aTimestamp >= FLatestCachedTimestamp)
                Add(vMoment);
            else
                Insert(vMoment);
            NotifyDataAdded(aTimestamp, __Global.BoolToStr(aState, true));
        }


        public override TTimeline.MetaClass GetMetaClass()
        {
          return TBooleanTimeline.MetaClass.fInstance;
        }


        public TBooleanTimeline()
    {
    }
    public class MetaClass : TCachedTimeline.MetaClass
    {
      internal static readonly TBooleanTimeline.MetaClass fInstance;

      public MetaClass()
      {
      }

      public static TBooleanTimeline.MetaClass Instance
      {
        get
        {
          return TBooleanTimeline.MetaClass.fInstance;
        }
      }

      public override Type ActualType
      {
        get
        {
          return typeof (TBooleanTimeline);
        }
      }

      static MetaClass()
      {
        TBooleanTimeline.MetaClass.fInstance = new TBooleanTimeline.MetaClass();
      }

      public override object @new()
      {
        return new TBooleanTimeline();
      }
    }
  }
}
