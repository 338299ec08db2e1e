/*
 * A placeholder spanning calculator whose SetTimeStamp throws at once with a message that no
 * jurisdiction was given. All other behaviour comes from TSpanningCalculator. The nested MetaClass
 * is declared with new to hide the inherited nested type; it is a single factory instance whose
 * @new overloads build instances through the matching constructors.
 */
using System;

namespace PrireTo.Audit
{
	internal class TNullSpanningCalculator : TSpanningCalculator
	{
		public override TSpanningCalculator.MetaClass GetMetaClass()
		{
			return PrireTo.Audit.TNullSpanningCalculator.MetaClass.fInstance;
		}
		
		
		protected override void SetTimeStamp(int value)
		{
			// Unlike the local-log variant, the base setter is not called, so no base state
			// changes before the exception.
			throw new Exception("No jurisdiction specified.");
		}
		
		public TNullSpanningCalculator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, aViolationGateway)
		{
			
		}
		
		/// <summary>
		/// This overload and the TJurisdictions one chain to base constructors that always throw.
		/// </summary>
		public TNullSpanningCalculator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, curRuleType, aViolationGateway)
		{
			
		}
		
		public TNullSpanningCalculator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			: base(aLogData, aJuris, aViolationGateway)
		{
			
		}
		public new class MetaClass : PrireTo.Audit.TSpanningCalculator.MetaClass
		{
			internal static readonly TNullSpanningCalculator.MetaClass fInstance;
			
			
			public MetaClass()
				: base()
			{
				
			}
			
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TNullSpanningCalculator(aLogData, aJur, aViolationGateway);
			}
			
			
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TNullSpanningCalculator(aLogData, aJuris, aViolationGateway);
			}
			
			
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TNullSpanningCalculator(aLogData, aJur, curRuleType, aViolationGateway);
			}
			
			
			public static TNullSpanningCalculator.MetaClass Instance { get {
					return PrireTo.Audit.TNullSpanningCalculator.MetaClass.fInstance;
				}
				}
			public override System.Type ActualType { get {
					return typeof(TNullSpanningCalculator);
				}
				}
			static MetaClass()
			{
				fInstance = new PrireTo.Audit.TNullSpanningCalculator.MetaClass();
			}
		}
	}
}
