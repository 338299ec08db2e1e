/*
 * Audits one jurisdiction's multiday hours over a sliding window of NumDays day records.
 * CreateDayArray lays out the window so its last slot is the start day, and each AddSegment call
 * drops the segment into the current day's record. When a segment belongs to a new day, the day
 * left behind is recapped and its violations are reported if it was the last slot. The window then
 * rolls forward when needed, time before the nearest reset is cleared, and the accumulator is
 * rebuilt from the window totals. Its limit depends on whether a valid mid rest exists. Segments
 * must arrive in time order and stay within one log day.
 */
using System;


namespace PrireTo.Audit
{
	internal class TMultidayCalculator : TMultidayCalculatorBase {
		private int EndOfNearestResetForDay;
		private int EndOfNearestMidRestForDay;
		private int FCurrentDayIndex;
		private TMultiDayAccumulator Accumulator;
		private TMultidayResetCheckerBase FMultidayResetChecker;
		private TMultidayMidRestChecker FMultidayMidRestChecker;
		public TDayRecord[] DayArray;

		public TMultidayCalculator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, curRuleType, aViolationGateway)
		{
			throw new System.Exception("Don't use this constructor (TMultidayCalculator)."); // Invalid!!!
		}

		public TMultidayCalculator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, aViolationGateway)
		{
			this.CurrentDayIndex = 0;
			DayArray = new TDayRecord[NumDays];
			Accumulator = new TMultiDayAccumulator(aLogData, aJur, TViolationIndicator.Multiday, aViolationGateway);
			Accumulator.Limit = aJur.MultidayHours;
			FMultidayResetChecker = TMultidayResetCheckerFactory.GetInstance(aLogData, aJur, aViolationGateway);
			FMultidayMidRestChecker = new TMultidayMidRestChecker(aLogData, aJur, aViolationGateway);
		}

		public TMultidayCalculator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			: base(aLogData, aJuris, aViolationGateway)
		{
			throw new System.Exception("Don't use this constructor (TMultidayCalculator).");
		}

		/// <summary>
		/// Sums RelevantWorkTime over the whole window; AddSegment uses this sum as the
		/// accumulator's Used when a new day starts.
		/// </summary>
		private int TotalUpDayArray()
		{
			int result = 0;

			for (int i = 0, _e = NumDays - 1; i <= _e; ++i)
			{
				result += DayArray[i].RelevantWorkTime;
			}
			return result;
		}

		/// <summary>
		/// Hours still available plus what the oldest day gives back when it leaves the window.
		/// With Limit 70, Used 60 and 8 in DayArray[0], it returns 18.
		/// </summary>
		private int GetForcast()
		{
			return Accumulator.Limit - Accumulator.Used + DayArray[0].RelevantWorkTime;
		}

		private bool ShouldAuditDay()
		{
			return (this.CurrentDayIndex == NumDays - 1);
		}

		public override void CreateDayArray(int aStart)
		{
			base.CreateDayArray(aStart);
			this.CurrentDayIndex = 0;
			int offset;
			for (int i = 0, _e = NumDays - 1; i <= _e; ++i)
			{
				// With NumDays 7, slot 0 gets aStart minus 6 days and slot 6 gets aStart itself,
				// so the window ends on the start day.
				offset = aStart - (NumDays - (i + 1)) * TAuditGlobal.cDate;
				DayArray[i] = new TDayRecord(offset);
			}
		}

		/// <summary>
		/// Zeros the relevant driving and on-duty time of every day that ends before
		/// endOfPriorReset, so hours from before the reset no longer count.
		/// </summary>
		private void ClearBeforeReset(int endOfPriorReset)
		{
			int checkTime;
			for (int i = 0, _e = NumDays - 1; i <= _e; ++i)
			{
				checkTime = DayArray[i].Date + TAuditGlobal.cDate;
				if (checkTime < endOfPriorReset)
				{
					DayArray[i].RelevantDrivingTime = 0;
					DayArray[i].RelevantOnDutyTime = 0;
				}
			}
			return ;
		}

		public void RollDatesTo(int aCurrentDay, int endOfPriorReset)
		{
			int add_date;
			// Whole days the window must move forward to reach aCurrentDay.
			int rollDiff = (aCurrentDay - DayArray[NumDays - 1].Date) / TAuditGlobal.cDate;

			for (int i = 0, _e = NumDays - 1; i <= _e; ++i)
			{
				// Slots are filled in ascending order, so slot i still holds its old date when it
				// is replaced. With NumDays 7 and rollDiff 2, slots 0-4 take the records from
				// slots 2-6, and slots 5 and 6 get fresh records dated two days after their old
				// dates.
				if (i + rollDiff < NumDays)
				{
					DayArray[i] = DayArray[i + rollDiff];
				}
				else
				{
					add_date = DayArray[i].Date;
					DayArray[i] = new TDayRecord(add_date + rollDiff * TAuditGlobal.cDate);
				}
			}
			this.CurrentDayIndex = FindIndexOfCurrentDay(aCurrentDay);
		}

		/// <summary>
		/// Returns the last slot whose Date equals aCurrentDay, or -1 when the day is outside the
		/// window.
		/// </summary>
		public int FindIndexOfCurrentDay(int aCurrentDay)
		{
			int result = -1;

			for (int i = 0, _e = NumDays - 1; i <= _e; ++i)
			{
				if (DayArray[i].Date == aCurrentDay)
					result = i;
			}
			return result;
		}

		/// <summary>
		/// A segment may end on a later log day only when it ends exactly at the boundary one day
		/// after its start day. A segment that starts before the current day's date is rejected.
		/// </summary>
		public void AssertAssumptions(int aStart, int aFinish, int aCurrentDay)
		{
			// Validate the factored assumptions upon which this class relies.
			int segDay1 = __Global.GetLogStartForTimestamp(aStart, FLogData.LogStartTime);
			int segDay2 = __Global.GetLogStartForTimestamp(aFinish, FLogData.LogStartTime);

			if ((segDay2 != segDay1) && (aFinish != segDay1 + TAuditGlobal.cDate))
				throw new System.Exception("MultidayCalculator assertion failed. Segment spans multiple days. Segment: " + __Global.EsTimestampToStr(aStart) + " - " + __Global.EsTimestampToStr(aFinish));
			if (aStart < DayArray[CurrentDayIndex].Date)
				throw new System.Exception("MultidayCalculator assertion failed. Next segment is OLDER than prior segment. (start: " + __Global.EsTimestampToStr(aStart) + " CurrentDay: " + __Global.EsTimestampToStr(DayArray[CurrentDayIndex].Date));
		}

		/// <summary>
		/// The reset checker must compute, clean and then search the affected range in this order.
		/// SynchRestartChanges later passes the same range to the reset timeline.
		/// </summary>
		public override void FindAndNoteRestartChanges(int aStart, int aFinish)
		{
			base.FindAndNoteRestartChanges(aStart, aFinish);
			FMultidayResetChecker.CalculateAffectedRange(aStart, aFinish);
			FMultidayResetChecker.CleanAffectedRange();
			FMultidayResetChecker.FindResets();
			return ;
		}

		/// <summary>
		/// Restores the standard limit and empties the accumulator but leaves the day records
		/// alone; CreateDayArray rebuilds those.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			this.CurrentDayIndex = 0;
			Accumulator.Limit = FJur.MultidayHours;
			Accumulator.Zero();
			return ;
		}

		public override void SynchRestartChanges()
		{
			FLogData.MultidayResetTimeline.NotifyOfDataChanges(FMultidayResetChecker.AffectedStart, FMultidayResetChecker.AffectedFinish);
			return ;
		}

		public override void AddSegment(int aStart, int aFinish, int aCurrentDay, int dutyStatus)
		{
			int add_date;
			int new_reset_day;

			base.AddSegment(aStart, aFinish, aCurrentDay, dutyStatus);
			// Segments before the window's first day go into no day record.
			if (aStart < DayArray[0].Date) return ; // don't audit log data prior to day 0
			AssertAssumptions(aStart, aFinish, aCurrentDay);
			if (DayArray[CurrentDayIndex].Date != aCurrentDay) {
				add_date = DayArray[CurrentDayIndex].Date;
				// End of the nearest reset for the day being left, which RollDatesTo also
				// receives.
				new_reset_day = FMultidayResetChecker.FindEndOfNearestResetForDay(add_date);
				if (this.ShouldAuditDay())
				{
					FViolationGateway.Recap(FLogData.DriverCode, __Global.TimestampEsToSys(add_date), Jurisdiction.Name, Accumulator.Available, Accumulator.Used, DayArray[DayArray.Length - 1].WorkTime, this.GetForcast(), Accumulator.Limit, Jurisdiction.MultidayDaysSize / TAuditGlobal.cDate, __Global.TimestampEsToSys(new_reset_day), __Global.TimestampEsToSys(EndOfNearestMidRestForDay), DayArray);
					Accumulator.ReportAnyViolations();
				}

				CurrentDayIndex = FindIndexOfCurrentDay(aCurrentDay);
				if (CurrentDayIndex == -1) this.RollDatesTo(aCurrentDay, new_reset_day);
				EndOfNearestResetForDay = FMultidayResetChecker.FindEndOfNearestResetForDay(aCurrentDay);
				this.ClearBeforeReset(EndOfNearestResetForDay);
				Accumulator.Limit = FJur.MultidayHours;
				EndOfNearestMidRestForDay = System.Int32.MinValue;
				// Without a valid mid rest, the alternate multiday limit applies and the mid-rest
				// time is kept for the next recap.
				if (!FMultidayMidRestChecker.HasValidMidRest(aCurrentDay)) {
					Accumulator.Limit = FJur.MidRestAlternateMultidayHours;
					EndOfNearestMidRestForDay = FMultidayMidRestChecker.MidRestAt;
				}
				// The accumulator restarts from the window totals after the pre-reset clearing, so
				// the sum of the whole window becomes its Used for the new day.
				Accumulator.Zero();
				Accumulator.MinViolationStart = DayArray[NumDays - 1].Date;
				Accumulator.Used = this.TotalUpDayArray();
			}

			DayArray[CurrentDayIndex].AddSegment(aStart, aFinish, aFinish - aStart, EndOfNearestResetForDay, dutyStatus);
			Accumulator.ProcessSegment();
		}

		/// <summary>
		/// Does nothing, unlike the multi-tier calculator, so the value passed is not kept by this
		/// class.
		/// </summary>
		public override void SetAuditedThrough(int Value)
		{
		}

		public int CurrentDayIndex {
			get { return FCurrentDayIndex; }
			set { FCurrentDayIndex = value; }
		}

		public override TMultidayCalculatorBase.MetaClass GetMetaClass() { return MetaClass.Instance; }

		new public class MetaClass : TMultidayCalculatorBase.MetaClass
		{
			public static MetaClass Instance
			{
				get { return TMultidayCalculator.MetaClass.fInstance; }
			}

			public override Type ActualType
			{
				get { return typeof( TMultidayCalculator ); }
			}

			internal static readonly TMultidayCalculator.MetaClass fInstance = new TMultidayCalculator.MetaClass();
			
			/// <summary>
			/// This overload and the TJurisdictions one reach constructors that always throw.
			/// </summary>
			public override object @new( TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway )
			{
				return new TMultidayCalculator( aLogData, aJur, curRuleType, aViolationGateway );
			}

			public override object @new( TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway )
			{
				return new TMultidayCalculator( aLogData, aJur, aViolationGateway );
			}

			public override object @new( TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway )
			{
				return new TMultidayCalculator( aLogData, aJuris, aViolationGateway );
			}
		}
	}
}
