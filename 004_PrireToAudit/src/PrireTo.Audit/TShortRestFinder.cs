/*
 * Extends TSplitRestWatcher_Old with a short-rest check. After the full-rest and split-rest logic
 * has run, a segment with no rest found yet counts as a full rest if ShortRestTimeline has an
 * entry exactly at its Finish. Only the constructor taking a single TJurisdiction without a rule
 * type yields an object, because the other two reach base constructors that throw.
 */
using System;

namespace PrireTo.Audit
{
    class TShortRestFinder : TSplitRestWatcher_Old
    {
        public override void ProcessSegment()
        {
            base.ProcessSegment();
            if (!FFound)
            {
                // MoveOnOrAfter lands on the first entry at or after Finish. Only an exact match
                // counts, so an entry later in the log leaves Found false.
                FLogData.ShortRestTimeline.MoveOnOrAfter(FLogData.Finish);
                FFound = (FLogData.ShortRestTimeline.Timestamp == FLogData.Finish);
                // TrueFullRestFound is set as well, so callers reading it treat a short rest like
                // a full rest.
                FTrueFullRestFound = FFound;
            }
        }

        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return MetaClass.Instance;
        }

        public TShortRestFinder(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        {
        }

        public TShortRestFinder(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        {
        }

        public TShortRestFinder(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        {
        }

        new public class MetaClass : TSplitRestWatcher_Old.MetaClass
        {
            //constructor
            public MetaClass()
            { }

            internal static readonly MetaClass fInstance = new MetaClass();
            //singleton
            [TGetAccessor]
            public static new TShortRestFinder.MetaClass Instance { get { return fInstance; } }

            [TGetAccessor]
            public override Type ActualType { get { return typeof(TShortRestFinder); } }

            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TShortRestFinder(aLogData, aJuris, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TShortRestFinder(aLogData, aJur, aViolationGateway);
            }

            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TShortRestFinder(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
    }
}
