/*
 * Gives calculators a timestamp and a jurisdiction code on top of TAuditClientObject. Assigning
 * Timestamp stores the value and then calls CalcUsage. Here CalcUsage moves the log data anchor to
 * that timestamp, and subclasses can override it to recompute usage. The nested MetaClass is a
 * singleton that creates instances through the same three constructor shapes as the class.
 */
namespace PrireTo.Audit
{
    internal  class TCalculatorBase : TAuditClientObject
    {
        /// <summary>
        /// In this class it is written only through SetTimeStamp, so each change also runs
        /// CalcUsage.
        /// </summary>
        protected int FTimestamp;
        protected virtual void CalcUsage()
        {
            FLogData.Anchor = FTimestamp;
        }
        protected virtual string GetJurisCode()
        {
            return FJur.FullName;
        }
        /// <summary>
        /// The field must be set before CalcUsage runs, because CalcUsage reads FTimestamp rather
        /// than the argument.
        /// </summary>
        protected virtual void SetTimeStamp(int value)
        {
            FTimestamp = value;
            CalcUsage();
        }
        /// <summary>
        /// Read-only; the value comes from the virtual GetJurisCode, which by default returns the
        /// jurisdiction's full name.
        /// </summary>
        public string JurisCode
        {
            get
            {
                return GetJurisCode();
            }
        }
        public int Timestamp
        {
            get
            {
                return FTimestamp;
            }
            set
            {
                SetTimeStamp(value);
            }
        }
        public override TAuditClientObject.MetaClass GetMetaClass()
        {
            return TCalculatorBase.MetaClass.Instance;
        }
        public class MetaClass : TAuditClientObject.MetaClass
        {
            /// <summary>
            /// Created once when the class is first used; Instance and GetMetaClass both hand out
            /// this same object.
            /// </summary>
            internal static readonly TCalculatorBase.MetaClass fInstance = new TCalculatorBase.MetaClass();
            public MetaClass()
            { }
            /// <summary>
            /// Returns the Singleton of the TCalcualtorBase.TMetaClass class
            /// </summary>
            public static TCalculatorBase.MetaClass Instance
            {
                get
                {
                    return fInstance;
                }
            }
            /// <summary>
            /// Returns the type of the class TCalcualtorBase
            /// </summary>
            public override System.Type ActualType
            {
                get
                {
                    return typeof(TCalculatorBase);
                }
            }
            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            {
                return new TCalculatorBase(aLogData, aJuris, aViolationGateway);
            }
            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            {
                return new TCalculatorBase(aLogData, aJur, aViolationGateway);
            }
            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            {
                return new TCalculatorBase(aLogData, aJur, curRuleType, aViolationGateway);
            }
        }
        public TCalculatorBase(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
            : base(aLogData, aJuris, aViolationGateway)
        { }
        public TCalculatorBase(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, aViolationGateway)
        { }
        public TCalculatorBase(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
            : base(aLogData, aJur, curRuleType, aViolationGateway)
        { }
    }
}
