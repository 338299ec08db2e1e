/*
 * A spanning calculator variant that takes all of its auditing behaviour from TSpanningCalculator
 * but rejects any timestamp assignment: SetTimeStamp runs the base setter and then throws. Its
 * nested MetaClass is a single factory instance, created once in the static constructor and
 * returned by GetMetaClass. Each of its three @new overloads forwards to the matching constructor,
 * so callers can create this type through the class reference without naming it.
 */
using System;

namespace PrireTo.Audit
{
	internal class TLocalLogShiftSpanningCalculator : TSpanningCalculator
	{
		public override TSpanningCalculator.MetaClass GetMetaClass()
		{
			return PrireTo.Audit.TLocalLogShiftSpanningCalculator.MetaClass.fInstance;
		}
		
		
		protected override void SetTimeStamp(int value)
		{
			base.SetTimeStamp(value);
			// The base setter has already run when the exception is raised, so any state it
			// updates is changed by then.
			throw new Exception("Spanning Calculator Not defined.");
		}
		
		public TLocalLogShiftSpanningCalculator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, aViolationGateway)
		{
			
		}
		
		public TLocalLogShiftSpanningCalculator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, curRuleType, aViolationGateway)
		{
			
		}
		
		public TLocalLogShiftSpanningCalculator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			: base(aLogData, aJuris, aViolationGateway)
		{
			
		}
		public class MetaClass : PrireTo.Audit.TSpanningCalculator.MetaClass
		{
			internal static readonly TLocalLogShiftSpanningCalculator.MetaClass fInstance;
			
			
			public MetaClass()
				: base()
			{
				
			}
			
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TLocalLogShiftSpanningCalculator(aLogData, aJur, aViolationGateway);
			}
			
			
			/// <summary>
			/// This overload and the one taking a rule type chain to base constructors that always
			/// throw, so no instance is returned through them.
			/// </summary>
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TLocalLogShiftSpanningCalculator(aLogData, aJuris, aViolationGateway);
			}
			
			
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TLocalLogShiftSpanningCalculator(aLogData, aJur, curRuleType, aViolationGateway);
			}
			
			
			public static TLocalLogShiftSpanningCalculator.MetaClass Instance { get {
					return PrireTo.Audit.TLocalLogShiftSpanningCalculator.MetaClass.fInstance;
				}
				}
			public override System.Type ActualType { get {
					return typeof(TLocalLogShiftSpanningCalculator);
				}
				}
			static MetaClass()
			{
				fInstance = new PrireTo.Audit.TLocalLogShiftSpanningCalculator.MetaClass();
			}
		}
	}
}
