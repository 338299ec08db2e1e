/*
 * Abstract base for segment processors. Its three constructors pass log data, jurisdictions and a
 * violation gateway through to TAuditClientObject. Subclasses must implement Initialize and
 * ProcessSegment. The nested MetaClass stands for the type at runtime, and its factory methods
 * throw because an abstract class cannot be created.
 */
using System;

namespace PrireTo.Audit
{
	internal abstract class TSegmentProcessorBase
	  : TAuditClientObject
	{
		#region MetaClass

		public new class MetaClass : TAuditClientObject.MetaClass
		{
			internal static readonly MetaClass fInstance;

			#region Constructor(s)

			public MetaClass()
				: base() // Call the base constructor(s)
			{
			}

			static MetaClass()
			{
				fInstance = new TSegmentProcessorBase.MetaClass();
			}

			#endregion

			#region Property(s)

			public static new MetaClass Instance
			{
				get { return fInstance; }
			}

			public override Type ActualType
			{
				get { return typeof(TSegmentProcessorBase); }
			}

			#endregion

			#region Method(s)

			public override Object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				throw new Exception("abstract method");
			}

			public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				throw new Exception("abstract method");
			}

			public override Object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				throw new Exception("abstract method");
			}

			#endregion
		}

		#endregion

		/// <summary>
		/// The overloads differ in whether they take a jurisdiction list or a single jurisdiction,
		/// and whether they take a rule type.
		/// </summary>
		protected internal TSegmentProcessorBase(TLogData aLogData, TJurisdictions aJuris,TViolationGateway aViolationGateway)
			: base(aLogData, aJuris, aViolationGateway) // call the inherited constructor
		{
		}

		protected internal TSegmentProcessorBase(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, aViolationGateway) // call the inherited constructor
		{
		}

		protected internal TSegmentProcessorBase(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, curRuleType, aViolationGateway) // call the inherited constructor
		{
		}

		public override TAuditClientObject.MetaClass GetMetaClass()
		{
			return TSegmentProcessorBase.MetaClass.fInstance;
		}

		/// <summary>
		/// Two-step contract: Initialize is declared for setup, and ProcessSegment for the
		/// per-segment work.
		/// </summary>
		public abstract void Initialize();

		public abstract void ProcessSegment();
	}
}
