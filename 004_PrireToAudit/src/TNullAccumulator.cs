/*
 * Provides a time accumulator that never counts any time: AccumulatableTime always returns false,
 * so it can fill a place where an accumulator is required but should collect nothing. Its three
 * constructors pass straight to the TTimeAccumulator ones, and its MetaClass overrides each @new
 * overload so factory-based creation produces this type.
 */
using System;
namespace PrireTo.Audit {
    internal class TNullAccumulator : TTimeAccumulator {
        new public class MetaClass : TTimeAccumulator.MetaClass {
            internal static readonly MetaClass fInstance;
            public MetaClass() {
            }
            public static MetaClass Instance {
                get { return MetaClass.fInstance; }
            }
            public override Type ActualType {
                get { return typeof(TNullAccumulator); }
            }
            static MetaClass() {
                fInstance = new MetaClass();
            }
            public override Object @new( TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway){
                return new TNullAccumulator( aLogData,  aJur,  aViolationGateway);
            }
            public override Object @new( TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway){
                return new TNullAccumulator( aLogData,  aJur,  curRuleType,  aViolationGateway);
            }
            public override Object @new( TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway){
                return new TNullAccumulator( aLogData,  aJuris,  aViolationGateway);
            }
        }
        public TNullAccumulator( TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway) : base (aLogData, aJur, aViolationGateway) {
        }
        public TNullAccumulator( TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway) : base (aLogData, aJur, curRuleType, aViolationGateway) {
        }
        public TNullAccumulator( TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway) : base (aLogData, aJuris, aViolationGateway) {
        }
        /// <summary>
        /// Fixed false regardless of duty status, so this override never reads FLogData and works
        /// even when no log data is set.
        /// </summary>
        public override  Boolean AccumulatableTime() {
            return false;
        }
        /// <summary>
        /// Returns the derived factory so callers holding a base reference still create
        /// TNullAccumulator objects.
        /// </summary>
        public override TAuditClientObject.MetaClass GetMetaClass() {
            return TNullAccumulator.MetaClass.fInstance;
        }
    }
}
