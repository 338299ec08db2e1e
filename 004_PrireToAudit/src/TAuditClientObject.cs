/*
 * Holds the shared context that audit rule objects work on: the log data being audited, one
 * jurisdiction or a set of jurisdictions, and the gateway that receives violations. When a single
 * jurisdiction is given, its Jurisdictions property supplies the set, so that jurisdiction must
 * not be null. The nested MetaClass creates instances through virtual @new overloads, and
 * subclasses override these and GetMetaClass so factory calls build their own type. Dispose drops
 * the references rather than freeing the objects.
 */
using System;
namespace PrireTo.Audit {
    internal class TAuditClientObject :  IDisposable {
        protected  TJurisdictions FJuris;
        protected  TJurisdiction FJur;
        protected  TViolationGateway FViolationGateway;
        protected  TLogData FLogData;
        public class MetaClass {
            internal static readonly MetaClass fInstance;
            public MetaClass() {
            }
            public static MetaClass Instance {
                get { return MetaClass.fInstance; }
            }
            public virtual Type ActualType {
                get { return typeof(TAuditClientObject); }
            }
            static MetaClass() {
                fInstance = new MetaClass();
            }
            public virtual Object @new( TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway){
                return new TAuditClientObject( aLogData,  aJuris,  aViolationGateway);
            }
            public virtual Object @new( TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway){
                return new TAuditClientObject( aLogData,  aJur,  aViolationGateway);
            }
            public virtual Object @new( TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway){
                return new TAuditClientObject( aLogData,  aJur,  curRuleType,  aViolationGateway);
            }
        }
        protected  Boolean FDisposed;
        public  void Dispose() {
            Dispose( true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Clears the four references so this object no longer holds the log data, jurisdictions or
        /// gateway; the disposing flag is not consulted.
        /// </summary>
        protected virtual void Dispose( Boolean disposing) {
            if(!FDisposed){
                FLogData = null;
                FJur = null;
                FJuris = null;
                FViolationGateway = null;
            }
        }
        /// <summary>
        /// Set-of-jurisdictions form: FJur stays null, so the Jurisdiction property returns null
        /// for objects built this way.
        /// </summary>
        public TAuditClientObject( TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway) : base () {
            FDisposed = false;
            FLogData = aLogData;
            FJuris = aJuris;
            FViolationGateway = aViolationGateway;
        }
        public TAuditClientObject( TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway) : base () {
            FDisposed = false;
            FLogData = aLogData;
            FJur = aJur;
            // The as cast yields null rather than throwing if the jurisdiction's set is not a
            // TJurisdictions.
            FJuris = FJur.Jurisdictions as TJurisdictions;
            FViolationGateway = aViolationGateway;
        }
        /// <summary>
        /// Same as the single-jurisdiction form; the curRuleType argument is not kept by this
        /// class.
        /// </summary>
        public TAuditClientObject( TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway) : base () {
            FDisposed = false;
            FLogData = aLogData;
            FJur = aJur;
            FJuris = FJur.Jurisdictions as TJurisdictions;
            FViolationGateway = aViolationGateway;
        }
        public virtual void SetViolationGateway( TViolationGateway val) {
            FViolationGateway = val;
        }
        public virtual TViolationGateway GetViolationGateway() {
            return FViolationGateway;
        }
        public TLogData GetLogData() {
            return FLogData;
        }
        /// <summary>
        /// Subclasses override this to return their own MetaClass instance, pairing each object
        /// with the factory for its type.
        /// </summary>
        public virtual TAuditClientObject.MetaClass GetMetaClass() {
            return TAuditClientObject.MetaClass.fInstance;
        }
        public TJurisdiction Jurisdiction {
            get {
                return FJur;
            }
        }
        /// <summary>
        /// Goes through the virtual getter and setter so subclass overrides of SetViolationGateway
        /// also apply to property assignments.
        /// </summary>
        public TViolationGateway ViolationGateway {
            get {
                return GetViolationGateway();
            }
            set {
                SetViolationGateway( value);
            }
        }
    }
}
