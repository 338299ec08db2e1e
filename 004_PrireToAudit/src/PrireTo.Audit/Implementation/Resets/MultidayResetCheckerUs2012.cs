/*
 * Finds long rests in a stretch of the log and records each one in the log's multiday reset
 * timeline, with a flag for whether it qualifies. A rest qualifies only when its total covers the
 * c1hr-to-c5hrs window of at least two log days and it ends far enough after the prior qualifying
 * reset. CalculateAffectedRange widens the range to whole qualifying resets, and that range bounds
 * both CleanAffectedRange and FindResets. FindResets calls MarkEndOfReset for each rest reaching
 * MultidayResetSize. Writes go through Upsert and UpdateQualifies, which drop anything outside the
 * range.
 */
using System;

namespace PrireTo.Audit
{
    /// <summary>
    /// Use this class to calculate new hour aggregate for 60 or 70 hours. Search for violations in this time period.
    /// </summary>
    internal class TMultidayResetCheckerUs2012 : TMultidayResetCheckerBase
    {
        #region Fields

        protected string FLastDriver;
	    protected int FConsecutiveRest; //keeps track how many minutes of rest the driver has.
        #endregion

        /// <summary>
        /// Counts the log days whose c1hr and c5hrs marks both fall inside the recorded total rest
        /// for the rest at the current position; two or more pass. A record with no start passes. A
        /// rest with no timeline record fails without a reason being stored. A failing record gets
        /// the missing rest amount.
        /// </summary>
        private bool CheckIfResetSpans1and5Twice(int resetFinish)
        {
            bool ret = false;
            int endOfTotalRest = GetEndOfTotalRest();
            if (FLogData.MultidayResetTimeline.FindByEndOfTotalRest(endOfTotalRest))
            {// record exists (existed in the timeline (entryly memory) or table (stored data (quick to retrieve).
                int startOfTotalRest = FLogData.MultidayResetTimeline.StartOfTotalRest;
                if (startOfTotalRest == int.MinValue)
                {
                    ret = true;
                    return ret;
                }
                startOfTotalRest = __Global.GetLogStartOfTimestamp(startOfTotalRest, 0);
                int endOfTotalRestLogStart = FLogData.MultidayResetTimeline.EndOfTotalRest;
                endOfTotalRestLogStart = __Global.GetLogStartOfTimestamp(endOfTotalRestLogStart, 0);
                int daysOnOrBetween1And5 = 0;
                // Example: a rest from day D plus c1hr to day D+1 plus c5hrs covers both marks on
                // D and on D+1, so the count is 2. Ending at D+1 plus c1hr leaves only D counted.
                for (int curDateLogStart = startOfTotalRest; curDateLogStart <= endOfTotalRestLogStart; curDateLogStart += TAuditGlobal.cDate)
                {
                    int anOnOrAfter = curDateLogStart + TAuditGlobal.c1hr;
                    int anOnOrBefore = curDateLogStart + TAuditGlobal.c5hrs;
                    bool onOrAfterStartsDuringRest =
                        anOnOrAfter >= FLogData.MultidayResetTimeline.StartOfTotalRest &&
                        anOnOrAfter <= FLogData.MultidayResetTimeline.EndOfTotalRest;
                    bool onOrBeforeEndsDuringRest =
                        anOnOrBefore >= FLogData.MultidayResetTimeline.StartOfTotalRest &&
                        anOnOrBefore <= FLogData.MultidayResetTimeline.EndOfTotalRest;
                    if (onOrAfterStartsDuringRest && onOrBeforeEndsDuringRest) daysOnOrBetween1And5++;
                }
                ret = daysOnOrBetween1And5 >= 2;
                if (!ret)
                {
                    int amountOfRestMissing = CalculateMissingRestAmount();
                    UpdateQualifies(endOfTotalRest, false, false, true, "Must span two periods between 1am and 5am",amountOfRestMissing);
                }
            }
            return ret;
        }

        /// <summary>
        /// Passes when this rest has no record or no prior qualifying reset is found. Otherwise the
        /// rest end must be at least 727200 after the prior qualifying reset's end, and a failure
        /// is stored as too frequent.
        /// </summary>
        private bool CheckIfResetIsAtLeastAWeekApart(int resetFinish)
        {
            int endOfTotalRest = GetEndOfTotalRest();
            bool ret = true;
            if (FLogData.MultidayResetTimeline.FindByEndOfTotalRest(endOfTotalRest))
            {
                int endOfTotalRestLogStart = FLogData.MultidayResetTimeline.EndOfTotalRest;
                int endOfPriorQualified = FLogData.MultidayResetTimeline.FindPriorQualifyingReset();
                if (endOfPriorQualified == int.MinValue)
                    ret = true;
                else
                    ret = endOfTotalRestLogStart - endOfPriorQualified >= 727200; // 168 + 34 hours
            }
            if (!ret)
                UpdateQualifies(endOfTotalRest, false, true, false, "Can only do one reset per week.");
            return ret;
        }

        /// <summary>
        /// Returns how far the rest end lies before the next c5hrs mark of a log day, or
        /// int.MinValue when there is no record. Example: a rest ending 2 hours after its log-day
        /// start gives c5hrs minus 2 hours. One ending c5hrs plus 2 hours after it gives cDate
        /// minus 2 hours, reaching the next day's mark.
        /// </summary>
        private int CalculateMissingRestAmount()
        {
            int ret = int.MinValue;
            int endOfTotalRest = GetEndOfTotalRest();
            if (FLogData.MultidayResetTimeline.FindByEndOfTotalRest(endOfTotalRest))
            {
                int endOfTotalRestLogStart = FLogData.MultidayResetTimeline.EndOfTotalRest;
                endOfTotalRestLogStart = __Global.GetLogStartOfTimestamp(endOfTotalRestLogStart, 0);
                int timeAfterLogStart = endOfTotalRest - endOfTotalRestLogStart;
                if (timeAfterLogStart >= TAuditGlobal.c5hrs)
                    ret = TAuditGlobal.cDate - timeAfterLogStart + TAuditGlobal.c5hrs;
                else
                    ret = TAuditGlobal.c5hrs - timeAfterLogStart;
            }
            return ret;
        }

        /// <summary>
        /// Sums driving and on-duty time from the window start up to the start of the total rest,
        /// then restores the log position; a missing rest start gives 0.
        /// </summary>
        protected int CalculateHoursWorked(int startOfTotalRest)
        {
            FLogData.AnchorTimeline.QuickInsert(FLogData.Start);
            int origStart = FLogData.Start;
            int ret;
            
            if (startOfTotalRest == int.MinValue)
            {
                ret = 0;
                return ret;
            }

            int padStart = __Global.GetLogStartOfTimestamp(startOfTotalRest, 0);// no padding keep this one fast, look back for the padding.
            if (FLogData.MultidayResetTimeline.FindByStartOfTotalRest(startOfTotalRest))
            {
                // do nothing
            }
            int endOfLastReset = FLogData.MultidayResetTimeline.FindPriorQualifyingReset();
            // The window reaches MultidayDaysSize minus one day before the rest's log day. It
            // never starts earlier than the end of the prior qualifying reset, so work before that
            // reset is not counted.
            int daysBefore = padStart - (Jurisdiction.MultidayDaysSize - TAuditGlobal.cDate);
            if (endOfLastReset > daysBefore) daysBefore = endOfLastReset;
            // we use changed days before to avoid counting onduty when driver has only one reset
            // or the first reset 4/26
            if (padStart != int.MinValue) FLogData.AnchorTimeline.QuickInsert(padStart);
            int totalHours = 0;
            FLogData.JumpTo = daysBefore;
            while (FLogData.Start <= startOfTotalRest)
            {
                switch (FLogData.DutyStatus)
                {
                    case TDutyStatus.dsDriving:
                    case TDutyStatus.dsOnDuty:
                        totalHours += FLogData.Length;
                        break;
                }
                FLogData.Next();
            }
            ret = totalHours;
            FLogData.JumpTo = origStart;
            return ret;
        }

        #region Publics

        public TMultidayResetCheckerUs2012(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
            throw new Exception("Don't use this constructor (TMultidayResetChecker).");
        }

        public TMultidayResetCheckerUs2012(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
            FLastDriver = "-1";
        }

        public TMultidayResetCheckerUs2012(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
            throw new Exception("Don't use this constructor (TMultidayResetChecker).");
        }

        /// <summary>
        /// Records the rest first with qualifies false, then judges it. The order matters because
        /// the checks find the record by its total-rest end and only update it. The log jumps to
        /// the reset end so the total-rest helpers measure this rest, and it jumps back at the end.
        /// </summary>
        public override void MarkEndOfReset(int aEndOfReset)
        {
            int origStart = FLogData.Start;
            FEndOfReset = aEndOfReset;
            // Stored as the reset start: the MultidayResetSize stretch ending at the reset end,
            // which can be shorter than the total rest.
            int resetStart = FEndOfReset - FJur.MultidayResetSize;
            FLogData.JumpTo = aEndOfReset;
            int startOfTotalRest = GetStartOfTotalRest();
            int endOfTotalRest = GetEndOfTotalRest();
            int hoursWorked = CalculateHoursWorked(startOfTotalRest);
            Upsert(endOfTotalRest, resetStart, FEndOfReset, startOfTotalRest, endOfTotalRest, false,
                false, false, false, "", hoursWorked, 0);
            FResetAllowed = CheckResetAllowed(FEndOfReset);
            if (FResetAllowed) 
            {
                FLatestResetUsed = FEndOfReset; //this doesnt really matter for the timeline methods but could for the other class.
                UpdateQualifies(endOfTotalRest, true, false, false, "");
            }
            FLogData.JumpTo = origStart;
        }

        /// <summary>
        /// Works from the current log position rather than from resetFinish, so the log must
        /// already sit at the reset end. Both checks run before they are combined, so each can
        /// store its own disqualification.
        /// </summary>
        public override bool CheckResetAllowed(int resetFinish)
        {
            bool ret = false;
            int endOfTotalRest = GetEndOfTotalRest();
            bool check1and5 = CheckIfResetSpans1and5Twice(endOfTotalRest);
            bool checkWeek = CheckIfResetIsAtLeastAWeekApart(endOfTotalRest);
            if (check1and5 && checkWeek)
            {
                ret = true;
                UpdateQualifies(endOfTotalRest, true, false, false, "");
            }
            return ret;
        }

        public override int FindEndOfNearestResetForDay(int startOfCurrentDay)
        {
            int origStart = FLogData.Start;
            // we shouldn't have to GetEndOfTotalRest because we are searching for a reset near start of day.
            int endOfCurrentCalandarDay = startOfCurrentDay + TAuditGlobal.cDate;
            // Reads the recorded timeline for the last qualifying reset ending on or before the
            // end of the given day, instead of scanning the log.
            int retVal = FLogData.MultidayResetTimeline.FindEndOfPriorQualifyingReset(endOfCurrentCalandarDay);
            FLogData.JumpTo = origStart;
            return retVal;
        }

        public void Upsert(int aTimestamp, int aStartOfReset, int aEndOfReset, int aStartOfTotalRest, int aEndOfTotalRest,
            bool aManual, bool aQualifies, bool aDisqualifiedTooFrequent, bool aDisqualifiedNotSpanningOneToFiveTwice,
            string aDisqualificationReason, int aHoursWorked, int aMissingRestHours)
        {
            // Timestamps outside the affected range are ignored without notice, so records beyond
            // it keep their earlier values.
            if (aTimestamp >= FAffectedStart && aTimestamp <= FAffectedFinish)
                FLogData.MultidayResetTimeline.Upsert(aTimestamp, aStartOfReset, aEndOfReset, aStartOfTotalRest, aEndOfTotalRest, aManual,
                    aQualifies, aDisqualifiedTooFrequent, aDisqualifiedNotSpanningOneToFiveTwice, aDisqualificationReason, aHoursWorked, aMissingRestHours);
        }

        /// <summary>
        /// Like Upsert, passes the qualification fields on only for timestamps within the affected
        /// range.
        /// </summary>
        public void UpdateQualifies(int aTimestamp, bool aQualifies, bool aDisqualifiedTooFrequent, bool aDisqualifiedNotSpanningOneToFiveTwice,
            string aDisqualificationReason, int aMissingRestHours = 0)
        {
            if (aTimestamp >= FAffectedStart && aTimestamp <= FAffectedFinish)
                FLogData.MultidayResetTimeline.UpdateQualifies(aTimestamp, aQualifies, aDisqualifiedTooFrequent,
                    aDisqualifiedNotSpanningOneToFiveTwice, aDisqualificationReason, aMissingRestHours);
        }

        public override void CalculateAffectedRange(int start, int finish)
        {
            base.CalculateAffectedRange(start, finish);
            // Sentinel bounds are kept. Otherwise the start moves back to the start of the
            // qualifying reset before start, and the finish moves forward to the end of the
            // qualifying reset after finish, so whole resets are rechecked.
            if (start == int.MinValue) FAffectedStart = start;
            else FAffectedStart = FLogData.MultidayResetTimeline.FindStartOfPriorQualifyingReset(start - 1);
            if (finish == int.MaxValue) FAffectedFinish = finish;
            else FAffectedFinish = FLogData.MultidayResetTimeline.FindEndOfNextQualifyingReset(finish + 1);
            FLogData.AnchorTimeline.QuickInsert(FAffectedStart);
            FLogData.AnchorTimeline.QuickInsert(FAffectedFinish);
        }

        public override void FindResets()
        {
            base.FindResets();
            int origStart = FLogData.Start;
            FLogData.JumpTo = FAffectedStart;
            int restHours = 0;
            // Segments with no start are stepped over. Rest lengths add up until a work segment.
            // Example with MultidayResetSize 34: rests of 20 and 16 sum to 36, so a reset end is
            // marked at the start of the following work segment. A rest still open at the range
            // end is never marked.
            while (FLogData.Finish < FAffectedFinish)
            {
                if (FLogData.Start == int.MinValue)
                    FLogData.Next();
                else
                {
                    switch (FLogData.DutyStatus)
                    {
                        case TDutyStatus.dsSleeping:
                        case TDutyStatus.dsOffDuty:
                        case TDutyStatus.dsNone:
                            restHours = restHours + FLogData.Length;
                            break;
                        default:
                            // MarkEndOfReset moves the log but jumps back before returning, so the
                            // loop continues from the same segment.
                            if (restHours >= FJur.MultidayResetSize) MarkEndOfReset(FLogData.Start);
                            restHours = 0;
                            break;
                    }
                    FLogData.Next();
                }
            }
            FLogData.JumpTo = origStart;
        }

        public override void CleanAffectedRange()
        {
            base.CleanAffectedRange();
            // Removes the records in the affected range, the same range that Upsert and
            // UpdateQualifies may write to.
            FLogData.MultidayResetTimeline.ClearBetween(FAffectedStart, FAffectedFinish);
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return TMultidayResetCheckerUs2012.MetaClass.Instance;
        }

        new public class MetaClass : TMultidayResetCheckerBase.MetaClass
        {
            internal static readonly TMultidayResetCheckerUs2012.MetaClass fInstance = new TMultidayResetCheckerUs2012.MetaClass();

            public MetaClass()
            { }

            /// <summary>
            /// Returns the Singleton of the TMultidayResetCheckerUs2012.TMetaClass class
            /// </summary>
            public new static TMultidayResetCheckerUs2012.MetaClass Instance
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
                    return typeof(TMultidayResetCheckerUs2012);
                }
            }

            public override Object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TMultidayResetCheckerUs2012(aLogData, aJuris, aViolationGateway);
            }
            public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TMultidayResetCheckerUs2012(aLogData, aJur, aViolationGateway);
            }
            public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TMultidayResetCheckerUs2012(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
        #endregion
    }
}
