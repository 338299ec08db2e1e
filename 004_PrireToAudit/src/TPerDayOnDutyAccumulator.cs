/*
 * Accumulates on-duty and driving time per day against the jurisdiction's OnDutyPerDay limit, with
 * handling for a deferral that spans two days. While deferring, a violation found today is not
 * reported but kept in YesterdaysViolation; on the next report, a short deferral sends it to the
 * gateway, while no deferral discards it. Only the single-jurisdiction constructor produces an
 * instance, and it leaves log data and gateway unset, so both must be supplied before time is
 * counted or violations reported.
 */
using System;
namespace PrireTo.Audit {
    internal class TPerDayOnDutyAccumulator : TTimeAccumulator {
        /// <summary>
        /// Violation held over from a deferring day; null when nothing is pending, released through
        /// FreeAndNil when reported or discarded.
        /// </summary>
        private  TViolationDetail YesterdaysViolation;
        new public class MetaClass : TTimeAccumulator.MetaClass {
            internal static readonly MetaClass fInstance;
            public MetaClass() {
            }
            public static MetaClass Instance {
                get { return MetaClass.fInstance; }
            }
            public override Type ActualType {
                get { return typeof(TPerDayOnDutyAccumulator); }
            }
            static MetaClass() {
                fInstance = new MetaClass();
            }
            public  Object @new( TJurisdiction aJur){
                return new TPerDayOnDutyAccumulator( aJur);
            }
            public override Object @new( TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway){
                return new TPerDayOnDutyAccumulator( aLogData,  aJur,  curRuleType,  aViolationGateway);
            }
            public override Object @new( TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway){
                return new TPerDayOnDutyAccumulator( aLogData,  aJur,  aViolationGateway);
            }
            public override Object @new( TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway){
                return new TPerDayOnDutyAccumulator( aLogData,  aJuris,  aViolationGateway);
            }
        }
        /// <summary>
        /// Passes null log data and gateway to the base and fixes the rule type to OnDutyPerDay,
        /// then takes the limit from the jurisdiction.
        /// </summary>
        public TPerDayOnDutyAccumulator( TJurisdiction aJur) : base ( default(TLogData),  aJur,  TViolationIndicator.OnDutyPerDay, default(TViolationGateway)) {
            this.Limit = aJur.OnDutyPerDay;
        }
        /// <summary>
        /// Throws after the base constructor has run, so this and the next two constructors never
        /// yield a usable object.
        /// </summary>
        public TPerDayOnDutyAccumulator( TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway) : base (aLogData, aJur, curRuleType, aViolationGateway) {
            throw new Exception( "Don\'t use this constructor (TPerDayOnDutyAccumulator)");
        }
        public TPerDayOnDutyAccumulator( TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway) : base (aLogData, aJur, aViolationGateway) {
            throw new Exception( "Don\'t use this constructor (TPerDayOnDutyAccumulator)");
        }
        public TPerDayOnDutyAccumulator( TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway) : base (aLogData, aJuris, aViolationGateway) {
            throw new Exception( "Don\'t use this constructor (TPerDayOnDutyAccumulator)");
        }
        public override Boolean AccumulatableTime() {
            // Counts only DRIVING and ONDUTY statuses; reads FLogData, so log data must be set
            // first.
            return FLogData.DutyStatus == TStatus.DRIVING || FLogData.DutyStatus == TStatus.ONDUTY;
        }
        public override void ReportAnyViolations() {
            Object freed;
            // With no deferral, any held violation is dropped unreported, the base report is
            // skipped, and only Zero runs.
            if(FDeferralResult == TDeferralResult.NoDeferral){
                if(YesterdaysViolation != null){
                    freed = YesterdaysViolation;
                    __Global.FreeAndNil( ref freed);
                    YesterdaysViolation = freed as TViolationDetail;
                }
                Zero();
                return;
            }
            // A short deferral reports yesterday's held violation using the jurisdiction's daily
            // limit and minimum full rest; this path needs the gateway set.
            if(FDeferralResult == TDeferralResult.DeferralShort && YesterdaysViolation != null){
                FViolationGateway.NoteViolation( FLogData.DriverCode, FJur.Name, FRuleType, YesterdaysViolation.Start, YesterdaysViolation.Finish, YesterdaysViolation.TimeInViolation, YesterdaysViolation.TimeInViolation, YesterdaysViolation.TimeOverLimit, 0, this.Jurisdiction.OnDutyPerDay, this.Jurisdiction.MinFullRestSize, 1);
                freed = YesterdaysViolation;
                __Global.FreeAndNil( ref freed);
                YesterdaysViolation = freed as TViolationDetail;
            }
            // Outside deferral the base class reports as usual; while deferring, a found violation
            // is copied into YesterdaysViolation and base tracking cleared so it is not reported
            // today.
            if(!FDeferring){
                base.ReportAnyViolations();
            }else{
                if(this.ViolationFound){
                    YesterdaysViolation = new TViolationDetail();
                    YesterdaysViolation.Start = this.ViolationStart;
                    YesterdaysViolation.Finish = this.ViolationFinish;
                    YesterdaysViolation.TimeInViolation = FTimeInViolation;
                    YesterdaysViolation.TimeOverLimit = FTimeOverLimit;
                    ClearViolationTracking();
                }
            }
            Zero();
        }
        /// <summary>
        /// Write-only property forwarding to SetLogData, the way log data reaches this accumulator
        /// after construction.
        /// </summary>
        public TLogData LogData {
            set {
                this.SetLogData(value);
            }
        }
        public override TAuditClientObject.MetaClass GetMetaClass() {
            return TPerDayOnDutyAccumulator.MetaClass.fInstance;
        }
    }
}
