using System;
using PrireTo.Audit;

namespace PrireTo.Audit
{
    #region TMultidayMidRestChecker

    ///summary>Checks log data for a mid rest within a jurisdiction's multiday period.</summary>
    internal class TMultidayMidRestChecker : TAuditClientObject
    {
        #region Fields

        ///summary>
        ///internal variable
        ///</summary>
        private Int32 FMidRestAt;
        #endregion

        #region Constructors
 
        ///summary>
        ///Creates a log data analyzer for a log and a specific jurisdiction's rule set.
        ///</summary>
        ///param name="aLogData: TLogData">
        ///log to audit.
        ///</param>
        ///param name="aJur: TJurisdiction">
        ///jurisdiction of rules to apply.
        ///</param>
        /////<returns>
        ///An instance of this class.
        ///</returns>
        public TMultidayMidRestChecker(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway) : base(aLogData, aJuris, aViolationGateway) => throw new Exception("Don't use this constructor (TMultidayMidRestChecker).");

        ///summary>
        ///Creates a log data analyzer for a log and a specific jurisdiction's rule set.
        ///</summary>
        ///param name="aLogData: TLogData">
        ///log to audit.
        ///</param>
        ///param name="aJur: TJurisdiction">
        ///jurisdiction of rules to apply.
        ///</param>
        /////<returns>
        ///An instance of this class.
        ///</returns>
        public TMultidayMidRestChecker(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway) : base(aLogData, aJur, aViolationGateway)
        {
            // Int32.MinValue means no mid rest has been located. Early returns from
            // HasValidMidRest leave the previous value in place.
            FMidRestAt = Int32.MinValue;    //  init to INVALID
        }

        public TMultidayMidRestChecker(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway) : base(aLogData, aJur, curRuleType, aViolationGateway) => throw new Exception("Don't use this constructor (TMultidayMidRestChecker).");
        #endregion

        #region Methods

        ///summary>
        ///Checks whether the multiday period ending with the given day holds a mid rest of the
        ///jurisdiction's size. Returns true when no mid rests are required or when the work limit
        ///for a mid rest is not reached before the end of the day.
        ///</summary>
        public bool HasValidMidRest(Int32 startOfCurrentDay)
        {
            Int32 retVal;
            Int32 position_on_entry;
            Int32 driveTime;
            Int32 endOfDutyPeriod;
            bool done;
            bool Result;

            // special case: no midrests enforced
            if (FJur.MidRestSize == 0) {   // zero requirements => auto compliant!
                Result = true;
                return Result;
            }

            // save current position
            position_on_entry = FLogData.Start;

            // The window ends at the end of startOfCurrentDay and starts MultidayDaysSize earlier.
            // With a 7-cDate size, that covers the 7 days ending with the current day.
            endOfDutyPeriod = startOfCurrentDay + TAuditGlobal.cDate;
            driveTime = 0;
            FLogData.JumpTo = endOfDutyPeriod - FJur.MultidayDaysSize;   // jump back
            // If the jump already lands at or past the window end, the loop is skipped and the
            // result is true.
            done = FLogData.Start >= endOfDutyPeriod;
            while (!done)
            {
                // Statuses 3 and 4 add their whole Length, including any part past
                // endOfDutyPeriod.
                if (FLogData.DutyStatus == 3 || FLogData.DutyStatus == 4)
                    driveTime = driveTime + FLogData.Length;
                FLogData.Next();
                // The scan stops as soon as the total reaches MidRestMaxWorkHours. The cursor then
                // sits on the segment after the one that reached it.
                done = FLogData.Start >= endOfDutyPeriod || driveTime >= FJur.MidRestMaxWorkHours;
            }

            // Reaching the window end first means the limit was never hit, so no mid rest is
            // needed. If both stop conditions hold together, this branch wins.
            if (FLogData.Start >= endOfDutyPeriod)
            {
                Result = true;
                FLogData.JumpTo = position_on_entry;   // restore
                return Result;
            }
            // The search starts from the segment after the limit was reached. Its result is stored
            // in FMidRestAt even when it fails the test below.
            retVal = FLogData.FindEndOfPriorMinRest(FJur.MidRestSize);
            FMidRestAt = retVal;
            // The rest must end no earlier than window start + cDate. For window start W, a rest
            // ending before W + cDate fails.
            Result = retVal >= endOfDutyPeriod - FJur.MultidayDaysSize + TAuditGlobal.cDate;

            // restore position
            FLogData.JumpTo = position_on_entry;

            return Result;
        }

        ///summary>(public)</summary>
        public int MidRestAt => FMidRestAt;

        #endregion

        #region Class Creator
        public override TAuditClientObject.MetaClass GetMetaClass() => MetaClass.fInstance;
        public new class MetaClass : TAuditClientObject.MetaClass
        {
            internal readonly static TMultidayMidRestChecker.MetaClass fInstance;
            public MetaClass() {
            }
            public static TMultidayMidRestChecker.MetaClass Instance { get => fInstance; }
            public override Type ActualType => typeof(TMultidayMidRestChecker);
            static MetaClass() => fInstance = new TMultidayMidRestChecker.MetaClass();
            /// <summary>
            /// Two of these three overloads reach constructors that always throw. Only the
            /// single-jurisdiction one builds a usable checker.
            /// </summary>
            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway) => new TMultidayMidRestChecker(aLogData, aJuris, aViolationGateway);
            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway) => new TMultidayMidRestChecker(aLogData, aJur, aViolationGateway);
            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway) => new TMultidayMidRestChecker(aLogData, aJur, curRuleType, aViolationGateway);
        }
        #endregion
    }
    #endregion TMultidayMidRestChecker
}
