/*
 * Keeps split-rest state as public flags, a rest amount and a pairing label, with no behaviour of
 * its own.
 */
#pragma warning disable 1591

namespace PrireTo.Audit
{
    internal class TSplitRestForcast
    {
        public bool HasQualifiedSplitRest;
        public bool HasPairedSplitRest;
        public bool OnQualifiedSplitRest;
        public bool OnPairedSplitRest;
        public bool LookForSleeperSplit;
        public int RestNeeded;
        public bool MadePair;
        public string PairedVia;
    }
}
