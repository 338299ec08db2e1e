/*
 * Holds deferral-day moments in a cached timeline and exposes the value at the cursor through
 * DeferralDay. Writers call AddMoment, which drops any cached moment with the same timestamp,
 * builds and places a new moment through QuickAdd, then extends the cache boundaries. Change
 * notification is off during these steps.
 */
using System;
using System.Linq;

namespace PrireTo.Audit
{
    class TDeferralTimeline : TCachedTimeline
    {
        protected TDeferralMoment CurMoment()
        {
            // The as cast yields null if the slot holds another moment type, and there is no range
            // check here, so callers check the slot first as GetDeferralDay does.
            return FMomentList[FCurMomentSlot] as TDeferralMoment;
        }


        protected virtual int GetDeferralDay()
        {
            // Returns 0 when the cursor lies outside the list, so an empty timeline also reports
            // 0.
            if ((FCurMomentSlot >= 0) && (FCurMomentSlot < FMomentList.Count))
                return CurMoment().DeferralDay;
            else
                return 0;
        }


        protected override TMoment NewMoment()
        {
          return new TDeferralMoment();
        }


        protected void QuickAdd(int aTimestamp, int aDeferralDay)
        {
            TDeferralMoment vMoment;

            vMoment = new TDeferralMoment();
            vMoment.Timestamp = aTimestamp;
            vMoment.DeferralDay = aDeferralDay;
            // Append when the timestamp is at or after the latest cached one, otherwise Insert.
            // Listeners then receive the day as text through IntToStr.
            if (aTimestamp >= FLatestCachedTimestamp)
                Add(vMoment);
            else
                Insert(vMoment);
            NotifyDataAdded(aTimestamp, __Global.IntToStr(aDeferralDay));
        }


        public void AddMoment(int aTimestamp, int aDeferralDay)
        {
            FNotifyOfChanges = false;
            // Clears what the cache holds at exactly this timestamp before the new moment goes in,
            // so re-adding a cached timestamp replaces its moment rather than adding a second one.
            if (TimestampInCache(aTimestamp))
                DeleteRange(aTimestamp, aTimestamp);
            QuickAdd(aTimestamp, aDeferralDay);
            UpdateCacheBoundaries(aTimestamp);
            FNotifyOfChanges = true;
        }


        public int DeferralDay
        {
            get
            {
                return GetDeferralDay();
            }
        }


        public override TTimeline.MetaClass GetMetaClass()
        {
          return TDeferralTimeline.MetaClass.fInstance;
        }


        public TDeferralTimeline()
        {
        }

        public class MetaClass : TCachedTimeline.MetaClass
        {
          internal static readonly TDeferralTimeline.MetaClass fInstance;

          public MetaClass()
          {
          }

          public static TDeferralTimeline.MetaClass Instance
          {
            get
            {
              return TDeferralTimeline.MetaClass.fInstance;
            }
          }

          public override Type ActualType
          {
            get
            {
              return typeof (TDeferralTimeline);
            }
          }

          static MetaClass()
          {
            TDeferralTimeline.MetaClass.fInstance = new TDeferralTimeline.MetaClass();
          }

          public override object @new()
          {
            return new TDeferralTimeline();
          }
        }
    }
}
