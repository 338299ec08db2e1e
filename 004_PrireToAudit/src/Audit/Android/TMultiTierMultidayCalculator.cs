/*
 * Presents several multiday tiers of one jurisdiction as a single calculator. The constructor
 * builds one TMultidayTier for each tier the jurisdiction declares, and the list owns them. Each
 * SetTimeStamp call pushes the timestamp and the details handler into every tier. It then copies
 * Used, Available, Limit and the reset markers from the tier with the most hours available, and
 * reports that tier's violations when audit mode is 1. SetAuditedThrough with Int32.MinValue
 * clears the reset markers of every tier and of the calculator itself.
 */
using System;


namespace PrireTo.Audit
{
	internal class TMultiTierMultidayCalculator : TMultidayCalculatorBase {
		
		protected TMultidayTierList FTiers;

		#region Methods
		
		/// <summary>
		/// Returns the index of the first tier with the highest Available, or -1 when there are no
		/// tiers. For Available values 5, 9, 9 it returns 1, because a tie never replaces the
		/// earlier tier.
		/// </summary>
		protected int GetMostAvailableTier()
		{
			int bMaxTier = -1;
			int iMaxAvail = int.MinValue;
			for (int i = 0, _e = FTiers.Count - 1; i <= _e; ++i)
			{
				if ((bMaxTier == -1) || (FTiers[i].Available > iMaxAvail))
				{
					iMaxAvail = FTiers[i].Available;
					bMaxTier = i;
				}
			}
			return bMaxTier;
		}
		
		protected override void SetTimeStamp(int value)
		{
			base.SetTimeStamp(value);
			FTimestamp = value;
			for (int i = 0, _e = FTiers.Count - 1; i <= _e; ++i)
			{
				FTiers[i].OnMultidayDetails = FOnMultidayDetails;
				FTiers[i].Timestamp = value;
			}
			int maxTier = this.GetMostAvailableTier();
			FUsed = FTiers[maxTier].Used;
			FAvailable = FTiers[maxTier].Available;
			FLimit = FTiers[maxTier].Limit;
			FLastResetAt = FTiers[maxTier].LastResetAt;
			FTimeOfLastReset = FTiers[maxTier].TimeOfLastReset;
			// MultidayTierIndex is switched to the reported tier only for the report call and then
			// restored, so the jurisdiction keeps its prior index afterwards.
			if (FAuditMode == 1 && FTiers[maxTier].MultidayAccumulator.ViolationFound) {
				int saveTierIndex = FJur.MultidayTierIndex;
				FJur.MultidayTierIndex = maxTier;
				FTiers[maxTier].MultidayAccumulator.ReportAnyViolations();
				FJur.MultidayTierIndex = saveTierIndex;
			}
			FAuditedThrough = value;
		}

		#endregion

		/// <summary>
		/// Throws on every call, as does the TJurisdictions constructor. Only the constructor
		/// taking one TJurisdiction without a rule type builds a usable instance.
		/// </summary>
		public TMultiTierMultidayCalculator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, curRuleType, aViolationGateway)
		{
			throw new System.Exception("Don't use this constructor (TMultiTierMultidayCalculator)."); // Invalid!!!
		}

		public TMultiTierMultidayCalculator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, aViolationGateway)
		{
			FTiers = new TMultidayTierList();
			FTiers.OwnsObjects = true;
			for (int i = 0, _e = FJur.MultidayTierCount - 1; i <= _e; ++i)
			{
				FTiers.Add(new TMultidayTier(aLogData, aJur, i, aViolationGateway));
			}
		}

		public TMultiTierMultidayCalculator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			: base(aLogData, aJuris, aViolationGateway)
		{
			throw new System.Exception("Don't use this constructor (TMultiTierMultidayCalculator).");
		}

		public override void SetAuditedThrough(int Value)
		{
			FAuditedThrough = Value;
			// Int32.MinValue acts as a full reset: every tier and this calculator forget when they
			// were last reset.
			if (FAuditedThrough == int.MinValue) {
				for (int i = 0, _e = FTiers.Count - 1; i <= _e; ++i)
				{
					FTiers[i].LastResetAt = int.MinValue;
					FTiers[i].TimeOfLastReset = int.MinValue;
				}
				FLastResetAt = int.MinValue;
				FTimeOfLastReset = int.MinValue;
			}
		}

		public override TMultidayCalculatorBase.MetaClass GetMetaClass() { return MetaClass.Instance; }

		new public class MetaClass : TMultidayCalculatorBase.MetaClass
		{
			public static MetaClass Instance
			{
				get { return TMultiTierMultidayCalculator.MetaClass.fInstance; }
			}

			public override Type ActualType
			{
				get { return typeof( TMultiTierMultidayCalculator ); }
			}

			internal static readonly TMultiTierMultidayCalculator.MetaClass fInstance = new TMultiTierMultidayCalculator.MetaClass();
			
			/// <summary>
			/// This overload and the TJurisdictions one reach constructors that always throw.
			/// </summary>
			public override object @new( TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway )
			{
				return new TMultiTierMultidayCalculator( aLogData, aJur, curRuleType, aViolationGateway );
			}

			public override object @new( TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway )
			{
				return new TMultiTierMultidayCalculator( aLogData, aJur, aViolationGateway );
			}

			public override object @new( TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway )
			{
				return new TMultiTierMultidayCalculator( aLogData, aJuris, aViolationGateway );
			}
		}
	}
}
