/*
 * Applies one jurisdiction's daily off-duty rule across log segments. ProcessSegment runs for each
 * segment and adds qualifying rest to today's totals, separating out secondary rest and noting any
 * contiguous primary rest, with or without yesterday's deferral. At day end, ReportAnyViolations
 * notes violations through the gateway, then ResetForDay rolls today into the yesterday fields.
 * The constructor sets only the jurisdiction, so SetLogData and SetViolationGateway must come
 * first. The rest helpers move the shared log cursor and restore it.
 */
using System;
using System.Linq;
using PrireTo.Audit;

namespace PrireTo.Audit
{
	class TOffDutyPerDayTracker : IDisposable
	{
		protected void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					// get rid of managed resources
				}
				// get rid of unmanaged resources
				Jurisdiction = null;
				ViolationGateway = null;
				LogData = null;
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

		protected TViolationGateway ViolationGateway;
		protected TLogData LogData;
		protected TJurisdiction Jurisdiction;

		/// <summary>
		/// ProcessSegment fills the Todays fields, and ResetForDay copies them into the Yesterdays
		/// fields before zeroing them.
		/// </summary>
		public int TodaysRest;
		public int TodaysSecondaryRest;
		public int YesterdaysDeferredAmount;
		public int YesterdaysTotalRest;
		protected bool FCachedIsDeferring;
		protected TDeferralResult FDeferralResult;
		public bool HasContiguousPrimaryRestInclusiveToDay;
		public bool HasContiguousPrimaryRestPlusDeferralInclusiveToDay;
		public bool HasProcessedTimeInMyJurisdictionToday;
		/// <summary>
		/// Carried from one FindSecondaryRest call to the next, and subtracted there from a rest
		/// that extends past its segment; DeferringSecondaryRestRemainderUsed is the same figure
		/// with yesterday's deferral included.
		/// </summary>
		public int SecondaryRestRemainderUsed;
		public int DeferringSecondaryRestRemainderUsed;

		/// <summary>
		/// Hold the DeferralDay of the last qualifying rest; when DeferralDayRequired is set, a
		/// deferral succeeds only with yesterday 1 and today 2.
		/// </summary>
		public int TodaysDeferralDay;
		public int YesterdaysDeferralDay;

		protected bool AchievedTotalRest()
		{
			return TodaysRest >= Jurisdiction.OffDutyPerDay && TodaysSecondaryRest >= Jurisdiction.OffDutyPerDaySecondaryRestSize;
		}

		/// <summary>
		/// The in-day part of the current rest must reach the primary size plus deferralAmount.
		/// </summary>
		protected bool IsCurrentRestAContiguousPrimaryRest(int deferralAmount  = 0)
		{
			return GetTotalRestSizeInDay() >= Jurisdiction.OffDutyPerDayPrimaryRestSize + deferralAmount;
		}

        /// <summary>
        /// True when the segment covers the whole rest, so the rest does not continue past it.
        /// </summary>
        protected bool IsSegmentFullyContainedOnDay()
        {
            return LogData.Length == GetTotalRestSize();
        }

		protected bool IsLastSegmentOfTheDay()
        {
            return (LogData.Finish == LogData.LogStartTimeline.Timestamp + TLogData.SecondsInADay);
        }

        /// <summary>
        /// Returns zero unless this is the day's last segment and secondaryRest is short. Example:
        /// primary 28800, secondary size 7200, secondaryRest 3600, no deferral and total rest 36000
        /// give a primary leftover of 7200. That covers the 3600 still needed, so the result is
        /// 3600. If 30000 of the rest lies in the day, the 1200 over primary is taken off, giving
        /// 2400.
        /// </summary>
        protected int CalculateSecondaryRestRemainderUsed(int secondaryRest, int deferredAmount = 0)
        {
            int remainingForPrimaryDeferral;
            int remainingForSecondaryRest;
            int retVal = 0;

            int totalRest = GetTotalRestSize();

            if ((IsLastSegmentOfTheDay()) && (secondaryRest < Jurisdiction.OffDutyPerDaySecondaryRestSize + deferredAmount))
            {

                remainingForPrimaryDeferral = totalRest - Jurisdiction.OffDutyPerDayPrimaryRestSize + deferredAmount;
                remainingForSecondaryRest = Jurisdiction.OffDutyPerDaySecondaryRestSize - secondaryRest + deferredAmount;

                if (remainingForPrimaryDeferral >= remainingForSecondaryRest)
                    retVal = remainingForSecondaryRest;
                else
                    retVal = LogData.Length;

                int totalRestInDay = GetTotalRestSizeInDay();

                if (totalRestInDay > Jurisdiction.OffDutyPerDayPrimaryRestSize)
                    retVal -= totalRestInDay - Jurisdiction.OffDutyPerDayPrimaryRestSize;

                if (retVal < 0)
                    retVal = 0;
            }

            return retVal;
        }

        /// <summary>
        /// Length of the whole rest holding the cursor, from its start to where MoveOffRest(1)
        /// lands, not clipped to the day.
        /// </summary>
        protected int GetTotalRestSize()
        {
            int oldPosition = LogData.Start;

            LogData.MoveToStartOfCurrentRest();

            int startOfSegment = LogData.Start;

            LogData.MoveOffRest(1);

            int finishOfSegment = LogData.Start;

            LogData.JumpTo = oldPosition;

            return __Global.EsTimestampDiff(finishOfSegment, startOfSegment);
        }

        /// <summary>
        /// A rest shorter than the primary size counts its whole segment length, and one equal to
        /// it counts only when not required as primary. A longer one counts its excess over primary
        /// when required, otherwise in full. The carried remainder is subtracted when the rest
        /// extends past this segment, and the result is capped at the segment length.
        /// </summary>
        protected int FindSecondaryRest()
		{
			int totalRestSizeForSingleSegment;
			int sizeOfSecondaryRest = 0;

            totalRestSizeForSingleSegment = GetTotalRestSize();

            if (totalRestSizeForSingleSegment < Jurisdiction.OffDutyPerDayPrimaryRestSize)
            {
                sizeOfSecondaryRest = LogData.Length;
            }
            else if (totalRestSizeForSingleSegment == Jurisdiction.OffDutyPerDayPrimaryRestSize)
            {
                if (!RestIsRequiredPrimary())
                    sizeOfSecondaryRest = totalRestSizeForSingleSegment;
            }
            else if (totalRestSizeForSingleSegment > Jurisdiction.OffDutyPerDayPrimaryRestSize)
            {
                if (RestIsRequiredPrimary())
                    if ((!LogData.AtStartOfLog) && (TodaysRest == Jurisdiction.OffDutyPerDayPrimaryRestSize))
                        sizeOfSecondaryRest = 0;
                    else
                        sizeOfSecondaryRest = totalRestSizeForSingleSegment - Jurisdiction.OffDutyPerDayPrimaryRestSize;
                else
                    sizeOfSecondaryRest = totalRestSizeForSingleSegment;

                if (!IsSegmentFullyContainedOnDay())
                {
                    sizeOfSecondaryRest -= SecondaryRestRemainderUsed;

                    if (sizeOfSecondaryRest < 0)
                        sizeOfSecondaryRest = 0;
                }

                if (sizeOfSecondaryRest > LogData.Length)
                    sizeOfSecondaryRest = LogData.Length;

                // Updates the carried remainders after sizing, for the next call.
                SecondaryRestRemainderUsed = CalculateSecondaryRestRemainderUsed(TodaysSecondaryRest, 0);
                DeferringSecondaryRestRemainderUsed = CalculateSecondaryRestRemainderUsed(TodaysSecondaryRest, YesterdaysDeferredAmount);
            }

            return sizeOfSecondaryRest;
           
		}

        /// <summary>
        /// Like GetTotalRestSize but clipped to the LogStartTimeline day holding the cursor; for
        /// example, a rest from 22:00 to 06:00 in a day beginning at 00:00 gives six hours.
        /// LogStartTimeline is left on that day.
        /// </summary>
        protected int GetTotalRestSizeInDay()
        {
            int oldPosition = LogData.Start;

            // GET DAY
            LogData.LogStartTimeline.MoveOnOrBefore(oldPosition);

            int timestampOfStartOfDay = LogData.LogStartTimeline.Timestamp;
            int timestampOfEndOfDay = timestampOfStartOfDay + TLogData.SecondsInADay;


            // Note: this position gets reset at the end
            LogData.JumpTo = oldPosition;

            // GET CURRENT REST START AND END

            LogData.MoveToStartOfCurrentRest();

            int currentSegmentStartTime = LogData.Start;

            if (currentSegmentStartTime < timestampOfStartOfDay)
                currentSegmentStartTime = timestampOfStartOfDay;


            LogData.MoveOffRest(1);

            int currentSegmentEndTime = LogData.Start;

            if (currentSegmentEndTime > timestampOfEndOfDay)
                currentSegmentEndTime = timestampOfEndOfDay;

            // Get size of this REST bounded by DAY
            int sizeOfSecondaryRest = __Global.EsTimestampDiff(currentSegmentEndTime, currentSegmentStartTime);

            // Note: Refresh
            LogData.JumpTo = oldPosition;

            return sizeOfSecondaryRest;
            
        }

		/// <summary>
		/// Rest whose in-day part is below the minimum secondary size is not counted at all.
		/// </summary>
		protected bool IsQualified()
		{
			return GetTotalRestSizeInDay() >= Jurisdiction.OffDutyPerDayMinSecondaryRestSize;
		}

		protected bool IsRest()
		{
			return ((LogData.DutyStatus == TLogData.DISSleeper) || (LogData.DutyStatus == TLogData.DISD2) || (LogData.DutyStatus == TLogData.DISOff));
		}

		/// <summary>
		/// Re-encodes the decoded date with a zero time of day.
		/// </summary>
		protected int GetStartOfDay(int timestamp)
		{
			ushort year = 0;
			ushort mon = 0;
			ushort day = 0;
			ushort hour = 0;
			ushort minute = 0;
			ushort sec = 0;

			__Global.DecodeEsTimestamp(timestamp, ref year, ref mon, ref day, ref hour, ref minute, ref sec);
			return __Global.EncodeEsTimestamp(year, mon, day, 0, 0, 0);			
		}

		protected bool IsHumping()
		{
			return false;
		}

		/// <summary>
		/// True when either search returns its sentinel, or when the span from the prior full
		/// rest's end to the next full rest's beginning exceeds MaxShiftSize.
		/// </summary>
		protected bool RestIsRequiredPrimary()
		{
            int endOfCurrentRest = LogData.FindEndOfPriorMinRest(Jurisdiction.MinFullRestSize);
            int beginningOfNextRest = LogData.FindBeginningOfNextMinRest(Jurisdiction.MinFullRestSize);

			bool retVal = (beginningOfNextRest == int.MinValue) || (endOfCurrentRest == int.MaxValue);

            if (!retVal)
                retVal = __Global.EsTimestampDiff(endOfCurrentRest, beginningOfNextRest) > Jurisdiction.MaxShiftSize;

			return retVal;
		}

		/// <summary>
		/// True when no deferral day is required, otherwise only when DeferralDay is 1.
		/// </summary>
		protected bool IsDeferralDayIndicatorValid()
		{
			bool retVal = (LogData.DeferralDayRequired == false);

			if (!retVal)
			{
				retVal = (LogData.DeferralDay == 1);
			}

			return retVal;
		}

		/// <summary>
		/// Initialize runs ResetForDay while HasProcessedTimeInMyJurisdictionToday is still false,
		/// so no log data is touched yet.
		/// </summary>
		public TOffDutyPerDayTracker(TJurisdiction aJurisdiction)
		{
			disposed = false;

			Jurisdiction = aJurisdiction;

			Initialize();
		}

		public void Initialize()
		{
			ResetForDay();

            SecondaryRestRemainderUsed = 0;
            DeferringSecondaryRestRemainderUsed = 0;

			YesterdaysTotalRest = 0;
			YesterdaysDeferredAmount = 0;
            YesterdaysDeferralDay = 0;
            TodaysDeferralDay = 0;
		}

		/// <summary>
		/// Today's deferral state is read before the Todays fields are zeroed below; if no time was
		/// processed in this jurisdiction, the yesterday values are zeroed instead.
		/// </summary>
		public void ResetForDay()
		{
			if (HasProcessedTimeInMyJurisdictionToday)
			{
				FCachedIsDeferring = GetIsDeferring();
				YesterdaysDeferredAmount = TodaysDeferredAmount();
				YesterdaysTotalRest = TodaysRest;
				YesterdaysDeferralDay = TodaysDeferralDay;
			}
			else
			{
				FCachedIsDeferring = false;
				YesterdaysDeferredAmount = 0;
				YesterdaysTotalRest = 0;
				YesterdaysDeferralDay = 0;
			}

			TodaysRest = 0;
            TodaysSecondaryRest = 0;
			HasContiguousPrimaryRestInclusiveToDay = false;
			HasContiguousPrimaryRestPlusDeferralInclusiveToDay = false;
			HasProcessedTimeInMyJurisdictionToday = false;
            TodaysDeferralDay = 0;
		}

		/// <summary>
		/// Deferring requires a jurisdiction that allows deferral, a contiguous primary rest today
		/// and an unmet daily total.
		/// </summary>
		public bool GetIsDeferring()
		{
			return ( (Jurisdiction.OffDutyPerDayMaxDeferalRestSize != 0) &&
					(HasContiguousPrimaryRestInclusiveToDay) && 
					(!AchievedTotalRest()) );
		}

		public DayOfWeek GetDayOfWeek()
		{
			return DayOfWeek.Monday;
		}

		public TDeferralResult DeferralResult
		{
			get { return FDeferralResult; }
			set { FDeferralResult = value;  }
		}

		public bool IsDeferring
		{
			get { return FCachedIsDeferring; }
		}

		/// <summary>
		/// Example: with secondary size 7200 and 3600 of secondary rest today, 3600 is deferred.
		/// Once the secondary size is met, the shortfall of TodaysRest against primary plus
		/// secondary is deferred instead.
		/// </summary>
		public int TodaysDeferredAmount()
		{
			int retVal;

			if (GetIsDeferring())
			{				
				retVal = Jurisdiction.OffDutyPerDaySecondaryRestSize - TodaysSecondaryRest;

				if (retVal <= 0)
				{
					retVal = Jurisdiction.OffDutyPerDayPrimaryRestSize + Jurisdiction.OffDutyPerDaySecondaryRestSize - TodaysRest;
				}
			}
			else
			{
				retVal = 0;
			}

			return retVal;
		}

		/// <summary>
		/// Sets DeferralResult to fail first. Success needs a contiguous primary rest plus
		/// yesterday's deferral, secondary rest covering both the deferral and the normal size, and
		/// a two-day total reaching OffDutyPerDayMinTwoDayRest.
		/// </summary>
		public bool YesterdaysDeferralFulfilled()
		{
			bool retVal;

			DeferralResult = TDeferralResult.deferralResultFail;

			retVal = HasContiguousPrimaryRestPlusDeferralInclusiveToDay;

			retVal = retVal && (TodaysSecondaryRest - YesterdaysDeferredAmount >= Jurisdiction.OffDutyPerDaySecondaryRestSize);
			retVal = retVal && (YesterdaysTotalRest + TodaysRest >= Jurisdiction.OffDutyPerDayMinTwoDayRest);

            bool deferralDaysValid = true;

            if (LogData.DeferralDayRequired)
            {
                deferralDaysValid = (YesterdaysDeferralDay == 1 && TodaysDeferralDay == 2);
            }

			if (retVal && deferralDaysValid)
				DeferralResult = TDeferralResult.deferralResultSuccess;
			else
				retVal = false;

			return retVal;
		}

		/// <summary>
		/// Jurisdiction activity is tested until it is found once today. Qualifying rest adds its
		/// full length to TodaysRest and its secondary share through FindSecondaryRest.
		/// </summary>
		public virtual void ProcessSegment()
		{
			int oldPosition = LogData.Start;

			if (!HasProcessedTimeInMyJurisdictionToday)
			{
				HasProcessedTimeInMyJurisdictionToday = (Jurisdiction.Jurisdictions as TJurisdictions).IsSameJurisdiction(Jurisdiction, LogData.JurisCode, LogData.Start);
			}

			if (IsRest() && IsQualified())
			{
				TodaysRest += LogData.Length;
                TodaysDeferralDay = LogData.DeferralDay;
				TodaysSecondaryRest += FindSecondaryRest();

				if (!HasContiguousPrimaryRestInclusiveToDay)
					HasContiguousPrimaryRestInclusiveToDay = IsCurrentRestAContiguousPrimaryRest();

				if (!HasContiguousPrimaryRestPlusDeferralInclusiveToDay)
					HasContiguousPrimaryRestPlusDeferralInclusiveToDay = IsCurrentRestAContiguousPrimaryRest(YesterdaysDeferredAmount);
			}

			LogData.JumpTo = oldPosition;
		}

		/// <summary>
		/// With the log on day D, the deferral violation spans the start of D-2 to the start of
		/// D-1, and the daily violation spans D-1 to D.
		/// </summary>
		public virtual void ReportAnyViolations()
		{
			DeferralResult = TDeferralResult.deferralResultNotUsed;

			// Check for unachieved off duty per day from deferrals
			if ( (YesterdaysDeferredAmount > 0) && (!YesterdaysDeferralFulfilled()) )
				ViolationGateway.NoteViolation(
					LogData.DriverCode, Jurisdiction.Name, TViolationIndicator.OffDutyPerDay,
					GetStartOfDay(LogData.Start - TLogData.SecondsInADay) - TLogData.SecondsInADay,
					GetStartOfDay(LogData.Start) - TLogData.SecondsInADay,
					0, 0, 0, 0,
					Jurisdiction.OffDutyPerDay, Jurisdiction.OffDutyPerDay, 1);

			// OffDutyPerDay was not achieved and OffDutyPerDay is not being deferred and there was activity
			if ( (!AchievedTotalRest()) && (!GetIsDeferring()) && (HasProcessedTimeInMyJurisdictionToday) )
				ViolationGateway.NoteViolation(
					LogData.DriverCode, Jurisdiction.Name, TViolationIndicator.OffDutyPerDay,
					GetStartOfDay(LogData.Start - TLogData.SecondsInADay),
					GetStartOfDay(LogData.Start),
					0, 0, 0, 0,
					Jurisdiction.OffDutyPerDay, Jurisdiction.OffDutyPerDay, 1);

			ResetForDay();
		}

		public virtual void SetLogData(TLogData aLogData)
		{
			LogData = aLogData;
		}

		public virtual void SetViolationGateway(TViolationGateway aViolationGateway)
		{
			ViolationGateway = aViolationGateway;
		}

		public class MetaClass
		{
			internal static readonly MetaClass fInstance;

			public MetaClass()
			{
			}

			public static MetaClass Instance { get { return fInstance; } }

			public virtual Type ActualType
			{
				get { return typeof(TOffDutyPerDayTracker); }
			}

			public virtual Object @new(TJurisdiction aJurisdiction)
			{
				return new TOffDutyPerDayTracker(aJurisdiction);
			}

			static MetaClass()
			{
				fInstance = new MetaClass();
			}

		}

		public virtual MetaClass GetMetaClass()
		{
			return MetaClass.fInstance;
		}
	}
}
