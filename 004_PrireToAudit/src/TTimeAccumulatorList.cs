/*
 * Holds a group of time accumulators and broadcasts each lifecycle call to every member in index
 * order: initialize, process a segment, save and restore results, reset, zero, recalculate and
 * report violations. It also fans out shared inputs such as log data, violation gateway, deferral
 * state and the current rest deficit. GatherViolationStats merges the members' violation windows
 * into one span.
 */
using System;
namespace PrireTo.Audit {
    internal class TTimeAccumulatorList : TObjectList {
        new public class MetaClass : TObjectList.MetaClass {
            internal static readonly MetaClass fInstance;
            public MetaClass() {
            }
            public static MetaClass Instance {
                get { return MetaClass.fInstance; }
            }
            public override Type ActualType {
                get { return typeof(TTimeAccumulatorList); }
            }
            static MetaClass() {
                fInstance = new MetaClass();
            }
            public override Object @new(){
                return new TTimeAccumulatorList();
            }
        }
        /// <summary>
        /// Rest deficit for the whole group; copied into each accumulator at the start of its
        /// ProcessSegment, so set it before each call.
        /// </summary>
        protected  Int32 FCurRestDeficit;
        protected  TTimeAccumulator GetItem( Int32 index) {
            // Items are stored as base-list objects; the as cast gives null for any item that is
            // not a TTimeAccumulator.
            return base[index] as TTimeAccumulator;
        }
        protected  void SetItem( Int32 index, TTimeAccumulator value) {
            base[index] = value;
        }
        /// <summary>
        /// Finds the earliest start and latest finish among members with a violation. found is only
        /// ever set to true and finish is only written when some member has one, so callers
        /// initialize both; with none found, start is left at Int32.MaxValue. Example: windows 100
        /// to 200 and 50 to 150 give start 50, finish 200.
        /// </summary>
        public void GatherViolationStats(ref Boolean found, ref Int32 start, ref Int32 finish) {
            start = Int32.MaxValue;
            // finishSet makes the first violating member's finish win regardless of the incoming
            // finish value.
            Boolean finishSet = false;
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                if(this[iSeq].ViolationFound){
                    found = true;
                    if(this[iSeq].ViolationStart < start){
                        start = this[iSeq].ViolationStart;
                    }
                    if(!finishSet || this[iSeq].ViolationFinish > finish){
                        finish = this[iSeq].ViolationFinish;
                        finishSet = true;
                    }
                }
            }
        }
        public void Initialize() {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].Initialize();
            }
        }
        public void RestoreSavedResults() {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].RestoreSavedResults();
            }
        }
        public void ProcessSegment() {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                // Copied just before each member processes, so every member sees the list's
                // current deficit rather than a value left from earlier.
                this[iSeq].CurRestDeficit = this.CurRestDeficit;
                this[iSeq].ProcessSegment();
            }
        }
        public void SaveCurrentResults() {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].SaveCurrentResults();
            }
        }
        public void ResetAllAccumulators() {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].Reset();
            }
        }
        public void ReportAnyViolations() {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].ReportAnyViolations();
            }
        }
        public void ReportAnyViolationsIfOutOfViol() {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].ReportAnyViolationsIfOutOfViol();
            }
        }
        /// <summary>
        /// Pushes the same deferral flag and result to every member, so all of them report under
        /// one deferral state.
        /// </summary>
        public void SetDeferralInfo( Boolean deferring, TDeferralResult deferralResult) {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].SetDeferralInfo( deferring,  deferralResult);
            }
        }
        public void ReCalcViolation( Int32 fromTs) {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].ReCalcViolation( fromTs);
            }
        }
        public void Zero() {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].Zero();
            }
        }
        public void SetLogData( TLogData aLogData) {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].SetLogData( aLogData);
            }
        }
        public void SetViolationGateway( TViolationGateway aViolationGateway) {
            for (Int32 iSeq = 0;iSeq <= this.Count - 1;iSeq++) {
                this[iSeq].SetViolationGateway( aViolationGateway);
            }
        }
        public Int32 CurRestDeficit {
            get {
                return FCurRestDeficit;
            }
            set {
                FCurRestDeficit = value;
            }
        }
        /// <summary>
        /// IndexerName publishes the indexer as Items in metadata; it returns TTimeAccumulator so
        /// the loops above call members without casting.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("Items")]
        public TTimeAccumulator this[Int32 index] {
            get {
                return GetItem( index);
            }
            set {
                SetItem( index, value);
            }
        }
        public override TObjectList.MetaClass GetMetaClass() {
            return TTimeAccumulatorList.MetaClass.fInstance;
        }
    }
}
