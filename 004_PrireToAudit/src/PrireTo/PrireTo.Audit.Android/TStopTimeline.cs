/*
 * Keeps stop moments in a cached timeline and reports the location id at the cursor through
 * LocationId. AddMoment clears any cached moment at the same timestamp, places a new moment with
 * QuickAdd and extends the cache boundaries. Change notification is switched off during these
 * steps.
 */
using System;
using System.Linq;

namespace PrireTo.Audit
{
    class TStopTimeline : TCachedTimeline
    {
        protected TStopMoment CurMoment()
        {
            return FMomentList[FCurMomentSlot] as TStopMoment;
        }


        protected virtual string GetLocationId()
        {
            // An out-of-range cursor, including on an empty timeline, reads as "" rather than null
            // or an exception.
            if ((FCurMomentSlot >= 0) && (FCurMomentSlot < FMomentList.Count))
                return CurMoment().LocationId;
            else
                return "";
        }


        protected override TMoment NewMoment()
        {
          return new TStopMoment();
        }


        /// <summary>
        /// Protected here, so outside callers go through AddMoment, which also handles replacement
        /// and cache boundaries.
        /// </summary>
        protected void QuickAdd(int aTimestamp, string aLocationId)
        {
            TStopMoment vMoment;
            vMoment = new TStopMoment();
            vMoment.Timestamp = aTimestamp;
            vMoment.LocationId = aLocationId;
            // Append for timestamps at or after the latest cached one, Insert otherwise. The raw
            // location id is passed on as the notification text.
            if (aTimestamp >= FLatestCachedTimestamp)
                Add(vMoment);
            else
                Insert(vMoment);
            NotifyDataAdded(aTimestamp, aLocationId);
        }


        public void AddMoment(int aTimestamp, string aLocationId)
        {
            FNotifyOfChanges = false;
            if (TimestampInCache(aTimestamp))
                DeleteRange(aTimestamp, aTimestamp);
            QuickAdd(aTimestamp, aLocationId);
            UpdateCacheBoundaries(aTimestamp);
            // Notification is re-enabled after the add, whatever state the flag had on entry.
            FNotifyOfChanges = true;
        }


        public string LocationId
        {
            get
            {
                return GetLocationId();
            }
        }


        public override TTimeline.MetaClass GetMetaClass()
        {
          return TStopTimeline.MetaClass.fInstance;
        }


        public TStopTimeline()
        {
        }

        public class MetaClass : TCachedTimeline.MetaClass
        {
          internal static readonly TStopTimeline.MetaClass fInstance;

          public MetaClass()
          {
          }

          public static TStopTimeline.MetaClass Instance
          {
            get
            {
              return TStopTimeline.MetaClass.fInstance;
            }
          }

          public override Type ActualType
          {
            get
            {
              return typeof (TStopTimeline);
            }
          }

          static MetaClass()
          {
            TStopTimeline.MetaClass.fInstance = new TStopTimeline.MetaClass();
          }

          public override object @new()
          {
            return new TStopTimeline();
          }
        }
    }
}
