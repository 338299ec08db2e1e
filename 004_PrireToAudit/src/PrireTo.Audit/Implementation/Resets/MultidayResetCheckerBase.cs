/*
 * Holds the shared state and helpers for multiday reset checkers; a concrete checker decides
 * whether a long rest may count as a reset. The state covers the log range to examine, whether the
 * last marked reset was allowed, where it ended, and the latest reset actually used.
 * GetStartOfTotalRest and GetEndOfTotalRest measure the whole rest around the current log position
 * and then return the log to where it was. The abstract members, together with the empty
 * FindResets and CleanAffectedRange, are filled in by the subclasses that the factory chooses.
 */
using System;

namespace PrireTo.Audit
{
    /// <summary>
    /// Use this class to calculate new hour aggregate for 60 or 70 hours. Search for violations in this time period.
    /// </summary>
    internal abstract class TMultidayResetCheckerBase : TAuditClientObject
    {
        #region Fields

        /// <summary>
        /// The affected range starts as the whole int range, so until CalculateAffectedRange runs
        /// nothing is treated as outside it.
        /// </summary>
        protected int FAffectedStart;
        protected int FAffectedFinish;
        protected bool FResetAllowed;
        /// <summary>
        /// int.MinValue in these two means no reset has been marked or used yet.
        /// </summary>
        protected int FEndOfReset;
        protected int FLatestResetUsed;

        #endregion

        public abstract void MarkEndOfReset(int aEndOfReset);
        public abstract bool CheckResetAllowed(int resetFinish);
        public abstract int FindEndOfNearestResetForDay(int startOfCurrentDay);

        /// <summary>
        /// Only the single-jurisdiction constructor is usable; this one and the rule-type one throw
        /// after the base constructor has run.
        /// </summary>
        public TMultidayResetCheckerBase(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
            throw new Exception("Don't use this constructor (TMultidayResetCheckeBase).");
        }

        public TMultidayResetCheckerBase(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
            FAffectedStart = int.MinValue;
            FAffectedFinish = int.MaxValue;
            FResetAllowed = false;
            FEndOfReset = int.MinValue;
            FLatestResetUsed = int.MinValue;
        }

        public TMultidayResetCheckerBase(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
            throw new Exception("Don't use this constructor (TMultidayResetCheckerBase).");
        }

        /// <summary>
        /// Use this function to calculate part of the log file that needs to be examined. Not all the lofile needs to be
        /// analyzed so this functoin must be called to get the optimum performance.
        /// </summary>
        public virtual void CalculateAffectedRange(int start, int finish)
        {
            // The base version stores the bounds as given; the 2012 checker widens them to whole
            // qualifying resets.
            FAffectedStart = start;
            FAffectedFinish = finish;
        }

        public int GetEndOfTotalRest()
        {
            // The current start is added to the anchor timeline before the log moves, and the log
            // jumps back to it at the end, so the caller's position is unchanged.
            FLogData.AnchorTimeline.QuickInsert(FLogData.Start);
            int origStart = FLogData.Start;
            FLogData.MoveOffRest(1);
            int ret = FLogData.Start;
            FLogData.JumpTo = origStart;
            return ret;
        }

        public int GetStartOfTotalRest()
        {
            FLogData.AnchorTimeline.QuickInsert(FLogData.Start);
            int origStart = FLogData.Start;
            // At the end of a reset the current segment is the first work segment after the rest.
            // In that case the log steps back one segment, so MoveToStartOfCurrentRest starts
            // inside the rest.
            switch (FLogData.DutyStatus)
            {
                case TDutyStatus.dsSleeping:
                case TDutyStatus.dsOffDuty:
                case TDutyStatus.dsNone:
                    break;
                default:
                    FLogData.Prior();
                    break;
            }
            FLogData.MoveToStartOfCurrentRest();
            int ret = FLogData.Start;
            FLogData.JumpTo = origStart;
            return ret;
        }

        /// <summary>
        /// Empty here; the US 2012 checker overrides FindResets and CleanAffectedRange, while the
        /// 2004 checker leaves both empty.
        /// </summary>
        public virtual void FindResets()
        {
        }

        public virtual void CleanAffectedRange()
        {
        }

        public bool ResetAllowed
        {
            get
            {
                return FResetAllowed;
            }
        }

        public int EndOfReset
        {
            get
            {
                return FEndOfReset;
            }
        }

        public int LatestResetUsed
        {
            get
            {
                return FLatestResetUsed;
            }
        }

        public int AffectedStart
        {
            get
            {
                return FAffectedStart;
            }
        }

        public int AffectedFinish
        {
            get
            {
                return FAffectedFinish;
            }
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return TMultidayResetCheckerBase.MetaClass.Instance;
        }

        public new class MetaClass : TAuditClientObject.MetaClass
        {
            internal static readonly TMultidayResetCheckerBase.MetaClass fInstance = new TMultidayResetCheckerBase.MetaClass();

            public MetaClass()
            { }

            /// <summary>
            /// Returns the Singleton of the TMultidayCheckerBase.TMetaClass class
            /// </summary>
            public new static TMultidayResetCheckerBase.MetaClass Instance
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
                    return typeof(TMultidayResetCheckerBase);
                }
            }

            public override Object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                throw new Exception("abstract method");
            }
            public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                throw new Exception("abstract method");
            }
            public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                throw new Exception("abstract method");
            }
        }
    }
}
