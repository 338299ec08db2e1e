/*
 * Decides whether a rest of at least MultidayResetSize may restart the multiday hour count by
 * summing driving and on-duty time in the multiday window before it. If that work exceeds
 * MultidayHours, the current reset is judged by the latest earlier qualifying reset inside the
 * window, recursively. Intermediate resets found during the scan go into FResetTimeline, which
 * MarkEndOfReset clears before each check. MarkEndOfReset and FindEndOfNearestResetForDay put the
 * log back where they found it; CheckResetAllowed on its own does not.
 */
using System;

namespace PrireTo.Audit
{
    /// <summary>
    /// Use this class to calculate new hour aggregate for 60 or 70 hours. Search for violations in this time period.
    /// </summary>
    internal class TMultidayResetCheckerUs2004 : TMultidayResetCheckerBase
    {

        #region Fields

        /// <summary>
        /// Running total of rest length. It carries over between AnotherResetNoted calls, so a scan
        /// must zero it first.
        /// </summary>
        protected int FConsecutiveRest;
        /// <summary>
        /// Starts of work segments that follow an earlier qualifying rest, found while scanning
        /// back from the reset being checked.
        /// </summary>
        protected TAnchorTimeline FResetTimeline;
        #endregion

        #region Protects
        /// <summary>
        /// Called once per segment during a scan. Rest segments add to the running rest. A work
        /// segment ends the rest, and its start is recorded as an earlier reset end when two
        /// conditions hold: the rest reached MultidayResetSize, and the work before it was within
        /// MultidayHours or the jurisdiction resets even when over.
        /// </summary>
        protected bool AnotherResetNoted(int workTime)
        {
            bool notedReset = false;
            switch (FLogData.DutyStatus)
            {
                //US Jurisdiction says that off duty time is part of the reset time (for Interstate drivers)
                case TDutyStatus.dsNone:
                case TDutyStatus.dsSleeping:
                case TDutyStatus.dsOffDuty:
                    FConsecutiveRest = FConsecutiveRest + FLogData.Length;
                    break;
                default:
                    if (FConsecutiveRest >= FJur.MultidayResetSize &&
                        (workTime <= FJur.MultidayHours ||
                        FJur.MultidayResetIfOver)
                        )
                    {
                        FResetTimeline.QuickInsert(FLogData.Start);
                        notedReset = true;
                    }
                    FConsecutiveRest = 0;
                    break;
            }
            return notedReset;
        }

        #endregion

        #region Publics

        public TMultidayResetCheckerUs2004(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
            throw new Exception("Don't use this constructor (TMultidayResetChecker).");
        }

        public TMultidayResetCheckerUs2004(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
            FResetTimeline = new TAnchorTimeline();
        }

        public TMultidayResetCheckerUs2004(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
            throw new Exception("Don't use this constructor (TMultidayResetChecker).");
        }

        public override void MarkEndOfReset(int aEndOfReset)
        {
            int origStart = FLogData.Start;
            FEndOfReset = aEndOfReset;
            // Earlier resets noted for a previous check must not carry into this one.
            FResetTimeline.Clear();
            FResetAllowed = CheckResetAllowed(FEndOfReset);
            // Remembering the used reset lets a later check of the same finish return true without
            // rescanning.
            if (FResetAllowed) FLatestResetUsed = FEndOfReset;
            FLogData.JumpTo = origStart;
        }

        public override bool CheckResetAllowed(int resetFinish)
        {
            // A zero reset size means the jurisdiction has no resets. A reset is also rejected
            // when the duty timeline has no entry on or after the reset end.
            if (FJur.MultidayResetSize == 0) return false;
            FLogData.DutyTimeline.MoveOnOrAfter(resetFinish);
            if (FLogData.DutyTimeline.Timestamp >= int.MaxValue) return false;

            bool ret;

            // can we use the current reset, or do we need to find another one before it or later in the future?
            // Two resets in a row are allowed, so we dont want to search for another reset if we use the current 
            // one. But we do if the current one is no good.
            if (!FJur.MultidayResetIfOver && FLatestResetUsed != resetFinish)
            {
                //calculate current reset.
                int resetStart = resetFinish - FJur.MultidayResetSize;
                // The window reaches MultidayDaysSize minus one day back from the reset start,
                // rounded to a log start. When the reset start falls exactly on a log start, the
                // window goes back one further day.
                int padStart = __Global.GetLogStartForTimestamp(resetStart - (FJur.MultidayDaysSize - TAuditGlobal.cDate),
                    FLogData.LogStartTime);
                if (__Global.GetLogStartForTimestamp(resetStart, FLogData.LogStartTime) == resetStart)
                    padStart = padStart - TAuditGlobal.cDate;

                FLogData.AnchorTimeline.QuickInsert(padStart);
                FLogData.AnchorTimeline.QuickInsert(resetStart);

                FConsecutiveRest = 0;
                int totalOnDuty = 0;
                int lastTotalOnDuty = 0;
                FLogData.JumpTo = padStart;

                // Scans every segment starting at or before the reset start. lastTotalOnDuty
                // restarts at zero whenever an intermediate reset is noted, so it holds only the
                // work since the latest one.
                while (FLogData.Start <= resetStart)
                {
                    if (AnotherResetNoted(totalOnDuty)) lastTotalOnDuty = 0;
                    switch (FLogData.DutyStatus)
                    {
                        case TDutyStatus.dsDriving:
                        case TDutyStatus.dsOnDuty:
                            totalOnDuty += FLogData.Length;
                            lastTotalOnDuty += FLogData.Length;
                            break;
                    }
                    FLogData.Next();
                }
                bool searchCompleted = false;
                ret = false;
                // Example with MultidayHours of 70: 72 of work since the latest intermediate reset
                // rejects at once. A window total of 65 accepts. A total of 80 with 40 since the
                // intermediate reset falls through, and that earlier reset is judged instead.
                if (lastTotalOnDuty > FJur.MultidayHours)
                {
                    ret = false;
                    searchCompleted = true;
                }
                if (!searchCompleted && totalOnDuty <= FJur.MultidayHours)
                {
                    ret = true;
                    searchCompleted = true;
                }
                //now look for another reset and check that.
                if (!searchCompleted)
                {
                    // Picks the latest noted reset ending before the reset start; with none noted,
                    // the reset is not allowed.
                    FResetTimeline.MoveOnOrBefore(resetStart - 1);
                    if (FResetTimeline.Timestamp > int.MinValue)
                        ret = CheckResetAllowed(FResetTimeline.Timestamp);
                    else
                        ret = false;
                }
            }
            else
                ret = true;
            return ret;
        }

        public override int FindEndOfNearestResetForDay(int startOfCurrentDay)
        {
            // Returns int.MinValue when the jurisdiction has no resets. Otherwise it searches back
            // from the end of the given day for the end of a prior rest at least MultidayResetSize
            // long.
            if (Jurisdiction.MultidayResetSize == 0) return int.MinValue;
            int origStart = FLogData.Start;
            int endOfCurrentCalandarDay = startOfCurrentDay + TAuditGlobal.cDate;
            FLogData.JumpTo = endOfCurrentCalandarDay;
            int retVal = FLogData.FindEndOfPriorMinRest(Jurisdiction.MultidayResetSize);
            FLogData.JumpTo = origStart;
            return retVal;
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return TMultidayResetCheckerUs2004.MetaClass.Instance;
        }

        new public class MetaClass : TMultidayResetCheckerBase.MetaClass
        {
            internal static readonly TMultidayResetCheckerUs2004.MetaClass fInstance = new TMultidayResetCheckerUs2004.MetaClass();

            public MetaClass()
            { }

            /// <summary>
            /// Returns the Singleton of the TMultidayCheckerUs2004.TMetaClass class
            /// </summary>
            public new static TMultidayResetCheckerUs2004.MetaClass Instance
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
                    return typeof(TMultidayResetCheckerUs2004);
                }
            }

            public override Object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TMultidayResetCheckerUs2004(aLogData, aJuris, aViolationGateway);
            }
            public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TMultidayResetCheckerUs2004(aLogData, aJur, aViolationGateway);
            }
            public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TMultidayResetCheckerUs2004(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
        #endregion
    }
}
