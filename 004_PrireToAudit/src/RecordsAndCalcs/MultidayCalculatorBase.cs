using System;
using PrireTo.Tools;
using PrireTo.Audit;

namespace PrireTo.Audit
{
    ///summary>TMultidayCalculatorBase</summary>
    internal abstract class TMultidayCalculatorBase : TCalculatorBase
    {
        #region Fields
        private Int32 FLatest;

        private Int32 FEarliest;

        ///summary>internal use only (protected)</summary>
        protected Int32 FAuditedThrough;

        ///summary>(protected)</summary>
        protected Int32 FAuditMode;

        ///summary>internal variable</summary>
        protected Int32 FLastResetAt;

        ///summary>year.month.day date that the reset took place</summary>
        protected Int32 FTimeOfLastReset;

        ///summary>internal variable</summary>
        protected TMultiDayDetailsEvent FOnMultidayDetails;

        ///summary>Hours left.</summary>
        protected Int32 FAvailable;

        ///summary>Hours belonging to driver's record.</summary>
        protected Int32 FUsed;

        ///summary>Maximum hours in given duty pattern(?).</summary>
        protected Int32 FLimit;
              
        ///summary>Number of days in given duty pattern(?).</summary>
        protected Int32 FNumDays;  
        #endregion

        /// <summary>
        /// Abstract, so every assignment to AuditedThrough is handled by the subclass.
        /// </summary>
        public abstract void SetAuditedThrough(Int32 Value);

        private String GetFullJurisdictionName()
        {
            TMultidayCalculatorBase self = this;
            return self.Jurisdiction.FullName;
        }

        ///summary>Creates a multiday tier calculator that's linked to log data and a specific jurisdiction, for a specific violation ID.</summary>
        public TMultidayCalculatorBase (TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway) : base(aLogData, aJur, curRuleType, aViolationGateway) => throw new Exception("Don't use this constructor (TMultidayCalculator).");
        ///summary>Creates a multiday tier calculator that's linked to log data and a specific jurisdiction, for the 'Multiday' violation ID.</summary>
        public TMultidayCalculatorBase (TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway) : base(aLogData, aJur, aViolationGateway) => FNumDays = aJur .MultidayDaysSize / TAuditGlobal.cDate;
        ///summary>Creates a multiday tier calculator that's linked to log data and a jurisdiction container, for the 'Multiday' violation ID.</summary>
        public TMultidayCalculatorBase (TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway) : base(aLogData, aJuris, aViolationGateway) => throw new Exception("Don't use this constructor (TMultidayCalculator).");

        #region Methods

        /// <summary>
        /// Empty hooks: the base class does nothing, and subclasses supply any behaviour.
        /// </summary>
        public virtual void CreateDayArray(Int32 aStart)
        {
        }

        public virtual Int32 GetFirstSpinupDate(Int32 aStart)
        {
            TMultidayCalculatorBase self = this;
            // One cDate further back than the period itself. With NumDays = 7 the result is aStart
            // - 8 cDate.
            return aStart - (self.NumDays + 1) * TAuditGlobal.cDate;
        }

        public virtual void AddSegment(Int32 aStart, Int32 aFinish, Int32 aCurrentDay, Int32 dutyStatus)
        {
        }

        ///summary>Allows for a reset for the current period being processed.</summary>
        public virtual void FindAndNoteRestartChanges(Int32 aStart, Int32 aFinish)
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void SynchRestartChanges()
        {
        }
        #endregion Methods

        #region Properties

        public Int32 AuditedThrough
        { 
            get => FAuditedThrough;
            set => SetAuditedThrough(value);
        }

        public Int32 AuditMode
        { 
            get => FAuditMode;
            set => FAuditMode = value;
        }

        public Int32 LastResetAt
        { 
            get => FLastResetAt;
            set => FLastResetAt = value;
        }

        /// <summary>
        /// Read-only here; only subclasses write FTimeOfLastReset.
        /// </summary>
        public Int32 TimeOfLastReset => FTimeOfLastReset;

        public TMultiDayDetailsEvent OnMultidayDetails
        { 
            get => FOnMultidayDetails;
            set => FOnMultidayDetails = value;
        }

        public Int32 Available => FAvailable;

        public Int32 Used => FUsed;

        public Int32 Limit => FLimit;

        /// <summary>
        /// Fixed at construction as MultidayDaysSize / cDate with integer division. A later change
        /// to the jurisdiction does not update it.
        /// </summary>
        public Int32 NumDays => FNumDays;

        public Int32 Earliest
        { 
            get => FEarliest;
            set => FEarliest = value;
        }

        public Int32 Latest
        { 
            get => FLatest;
            set => FLatest = value;
        }

        public String FullJurisditionName { get => this.GetFullJurisdictionName(); }

        #endregion
        #region Class Creator
        /// <summary>
        /// Because of new, a call through a TCalculatorBase reference returns the base MetaClass,
        /// not this one.
        /// </summary>
        public new virtual MetaClass GetMetaClass() => MetaClass.fInstance;
        public new class MetaClass : TCalculatorBase.MetaClass
        {
            internal readonly static TMultidayCalculatorBase.MetaClass fInstance;
            public MetaClass() {
            }
            public static TMultidayCalculatorBase.MetaClass Instance { get => fInstance; }
            public virtual Type ActualType => typeof(TMultidayCalculatorBase);
            static MetaClass() => fInstance = new TMultidayCalculatorBase.MetaClass();
            /// <summary>
            /// The class is abstract, so every factory overload throws. A subclass must declare its
            /// own MetaClass to be creatable this way.
            /// </summary>
            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway) => throw new Exception("abstract method");
            public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway) => throw new Exception("abstract method");
            public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway) => throw new Exception("abstract method");
        }
        #endregion
    }
}
