/*
 * Chooses the reset checker: the 2012 rules when ResetLimitMaxCount is non-zero or
 * ResetLimitRequired is set, and the 2004 rules otherwise.
 */
namespace PrireTo.Audit
{
    internal static class TMultidayResetCheckerFactory
    {
        public static TMultidayResetCheckerBase GetInstance(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
        {
            if (aJur.ResetLimitMaxCount != 0 || aJur.ResetLimitRequired) return new TMultidayResetCheckerUs2012(aLogData, aJur, aViolationGateway);
            else return new TMultidayResetCheckerUs2004(aLogData, aJur, aViolationGateway);
        }
    }
}
