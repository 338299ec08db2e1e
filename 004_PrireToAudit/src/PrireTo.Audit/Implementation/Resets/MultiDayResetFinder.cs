using System;

namespace PrireTo.Audit
{

    /// <summary>
    /// This class scans a days work for a rest of sufficient size to qualify as a reset.
    /// </summary>
    internal class TMultiDayResetFinder : TRestFinderBase
    {
        /// <summary>
        /// A zero or negative MultidayResetSize turns reset detection off.
        /// </summary>
        protected virtual bool AllowsReset()
        {
            return FJur.MultidayResetSize > 0;
        }

        public override void  ProcessSegment()
        {
 	        base.ProcessSegment();
            // Cleared on every segment, so FFound describes only the current segment, never an
            // earlier one.
            FFound = false;
            // With resets off, FConsecutiveRest is left as it was, not cleared.
            if (AllowsReset())
            {
                // a new day shouldnt reset the FConsecutiveRest variable
                switch (FLogData.DutyStatus)
                {
                    case TDutyStatus.dsOffDuty:
                    case TDutyStatus.dsSleeping:
                    case TDutyStatus.dsNone:
                        // a new day does not reset the consecutive rest variable. this supports a driver
                        // who qualifies for sleeper berth, drives greater than 11 or 14 and goes off duty at 11 pm
                        // or 0200 and then does his 10 hours of off duty as a normal 34.
                        // we keep rest rolling accross two days.
                        FConsecutiveRest = FConsecutiveRest + FLogData.Length;
                        break;
                    default:
                        // Any working status breaks the run, so rest on either side of it never
                        // adds up.
                        FConsecutiveRest = 0;
                        break;
                }
                // Stays true for each further rest segment while the run goes on, not just the
                // first one that crosses the size. Example: with a 34-hour size, rest of 30 then
                // 10 hours is found at the second segment.
                FFound = FConsecutiveRest >= FJur.MultidayResetSize;
            }

            // The restart point moves to this segment's end even when resets are off.
            FRestartAt = FLogData.Finish;
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return TMultiDayResetFinder.MetaClass.Instance;
        }

        new public class MetaClass : TRestFinderBase.MetaClass
        {
            internal static readonly TMultiDayResetFinder.MetaClass fInstance = new TMultiDayResetFinder.MetaClass();

            public MetaClass()
            { }

            /// <summary>
            /// Returns the Singleton of the TMutliDayResetFinder.TMetaClass class
            /// </summary>
            public new static TMultiDayResetFinder.MetaClass Instance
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
                    return typeof(TMultiDayResetFinder);
                }
            }

            public override Object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TMultiDayResetFinder(aLogData, aJuris, aViolationGateway);
            }
            public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TMultiDayResetFinder(aLogData, aJur, aViolationGateway);
            }
            public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TMultiDayResetFinder(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }

        public TMultiDayResetFinder(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        { }

        public TMultiDayResetFinder(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        { }

        public TMultiDayResetFinder(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        { }
    }
}
