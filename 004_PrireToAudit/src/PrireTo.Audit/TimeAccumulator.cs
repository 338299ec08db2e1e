using System;

namespace PrireTo.Audit {
#if CFBUILD
	public
#else
	internal
#endif
	abstract class TTimeAccumulator : TSegmentProcessorBase {
		public override TAuditClientObject.MetaClass GetMetaClass() {
			return TTimeAccumulator.MetaClass.fInstance;
		}

		public new class MetaClass : TSegmentProcessorBase.MetaClass {
        	internal static readonly TTimeAccumulator.MetaClass fInstance;

			public static TTimeAccumulator.MetaClass Instance { 
				get { return fInstance; }
			}

			static MetaClass() {
				fInstance = new TTimeAccumulator.MetaClass();
			}

			public MetaClass() {}

			public override System.Type ActualType {
				get { return typeof(TTimeAccumulator); }
			}

			public override object @new(TLogData aLogData, TJurisdiction aJur, 
					TViolationGateway aViolationGateway) {
				throw new Exception("abstract method");
			}

			public override object @new(TLogData aLogData, TJurisdiction aJur, 
					TViolationIndicator curRuleType, TViolationGateway aViolationGateway) {
				throw new Exception("abstract method");
			}

			public override object @new(TLogData aLogData, TJurisdictions aJuris, 
					TViolationGateway aViolationGateway) {
				throw new Exception("abstract method");
			}

			public virtual void RuleTypeToLimits(TJurisdiction jurisdiction, TViolationIndicator ruleType, 
					ref int limitSize, ref int restReqSize, ref int multidayNumDays) {
				limitSize = 0; restReqSize = 0; multidayNumDays = 0;
				switch (ruleType) {
					case TViolationIndicator.indMaxDriving:
						limitSize = jurisdiction.MaxDrivingSize;
						restReqSize = jurisdiction.MinFullRestSize;
						break;
					case TViolationIndicator.indMaxOnDuty:
						limitSize = jurisdiction.MaxOnDutySize;
						restReqSize = jurisdiction.MinFullRestSize;
						break;
					case TViolationIndicator.indMaxShift:
						limitSize = jurisdiction.MaxShiftSize;
						restReqSize = jurisdiction.MinFullRestSize;
						break;
					case TViolationIndicator.indMaxUnbrokenDriving:
						limitSize = jurisdiction.MaxUnbrokenDrivingSize;
						restReqSize = jurisdiction.MinBreakSize;
						break;
					case TViolationIndicator.indMultidayAverage:
						limitSize = jurisdiction.MultidayHours;
						restReqSize = jurisdiction.MultidayResetSize;
						multidayNumDays = jurisdiction.MultidayDaysSize/TAuditGlobal.cDate;
						break;
					case TViolationIndicator.indMaxDrivingPerDay:
						limitSize = jurisdiction.DrivingPerDay;
						restReqSize = jurisdiction.MinFullRestSize;
						break;
					case TViolationIndicator.indMaxOnDutyPerDay:
						limitSize = jurisdiction.OnDutyPerDay;
						restReqSize = jurisdiction.MinFullRestSize;
						break;
					case TViolationIndicator.indMaxOffDutyPerDay:
						restReqSize = jurisdiction.OffDutyPerDay;
						break;
					case TViolationIndicator.indNotEnoughMandatoryRest:
						multidayNumDays = jurisdiction.MandatoryRestLookback;
						restReqSize = jurisdiction.MandatoryRestSize;
						break;
					case TViolationIndicator.indRemarkMissing:
					case TViolationIndicator.indLatLonMissing:
					case TViolationIndicator.indExempt:
						break;
					case TViolationIndicator.indMaxLocalDrivingSize:
						break;
					case TViolationIndicator.indMaxLocalOnDutySize:
						break;
					case TViolationIndicator.indMaxLocalShift:
						limitSize = jurisdiction.LocalLogMaxShiftHours;
						restReqSize = jurisdiction.MinFullRestSize;
						break;
					default:
						throw new Exception("unknown ruleType (" + __Global.IntToStr((int) ruleType) + ") passed to TTimeAccumulator.RuleTypeToLimits");
				}
			}
		}

		#region TTimeAccumulator
		public TTimeAccumulator(TLogData aLogData, TJurisdiction aJur, 
				TViolationGateway aViolationGateway)
			: base(aLogData, aJur, aViolationGateway) {
			throw new Exception("Don't use this constructor (TTimeAccumulator)");
		}

		public TTimeAccumulator(TLogData aLogData, TJurisdiction aJur, 
				TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, aViolationGateway) {
			FRuleType = curRuleType;
			FLimit = GetLimit();
			Initialize();
		}

		public TTimeAccumulator(TLogData aLogData, TJurisdictions aJuris, 
				TViolationGateway aViolationGateway)
			: base(aLogData, aJuris, aViolationGateway) {
			throw new Exception("Don't use this constructor (TTimeAccumulator)");
		}

		protected int FCurRestDeficit;
		protected int FHighestTimeOverLimit;
		protected int FLimit;
		protected TViolationIndicator FRuleType;
		protected int FTimeInViolation;
		protected int FTimeOverLimit;
		// Violation found but not cancelled by Full Reset
		protected int FTotalTimeInViolation;
		// Hold area for use of SaveCurrentResults and RestoreSavedResults
		protected int FHoldUsed;
		protected int FUsed;

		protected int FViolationFinish;
		protected bool FViolationFound;
		protected int FViolationRestDeficit;
		protected int FViolationStart;

		protected bool FDeferring;
		protected TDeferralResult FDeferralResult;

		public abstract bool AccumulatableTime();

		protected void TrackAtLimit() {
			TTimeAccumulator _dummyResolver = this;
			if (!FLimitFound) {
				FLimitFound = true;
				FAtLimit = _dummyResolver.CalculateViolationStart();
			}
		}

		protected int CalculateTimeInViolation() {
			TTimeAccumulator s = this;
			if (!FViolationFound) {
				return FLogData.Finish -
						FViolationStart;
			}
			else {
				int t = s.Used - s.Limit;
				if (t > FLogData.Length)
					t = FLogData.Length;
				return FTimeInViolation + t;
			}
		}

		protected int CalculateViolationStart() {
			TTimeAccumulator s = this;
			int result = FLogData.Finish -
				(s.Used - s.Limit);
			if (result < FLogData.Start) {
				// If the record is too short to accumulate the full violation time
				// regress the time to as early as possible
				result = FLogData.Start;
			}
			return result;
		}

		// Override this if special tracking beyond the basic variables is needed
		protected virtual void ClearViolationTracking() {
			FLimitFound = false;
			FAtLimit = 0;
			FCurRestDeficit = 0;
			FViolationFound = false;
			FViolationStart = 0;
			FViolationFinish = 0;
			FTimeInViolation = 0;
			FTimeOverLimit = 0;
			FHighestTimeOverLimit = 0;
			FTotalTimeInViolation = 0;
		}

		protected int GetAvailable() {
			TTimeAccumulator s = this;
			return FLimit - s.Used;
		}

		protected virtual int GetLimit() {
			return 0;
		}

		// Override this if special tracking beyond the basic variables is needed
		protected virtual void TrackViolation() {
			TTimeAccumulator s = this;
			if (FLogData.DutyStatus == TDutyStatus.dsDriving) {
				if (!FViolationFound) {
					FViolationFound = true;
					FViolationStart = s.CalculateViolationStart();
					FViolationRestDeficit = FCurRestDeficit;
				}
				FTimeInViolation = s.CalculateTimeInViolation();
				FTotalTimeInViolation = FTimeInViolation;
				FViolationFinish = FLogData.Finish;
			}
			if (FLogData.Finish <= FViolationFinish) {
				FTimeOverLimit = s.Used - s.Limit;
			}
			if (FTimeOverLimit > FHighestTimeOverLimit)
				FHighestTimeOverLimit = FTimeOverLimit;
		}

		protected virtual int GetUsed() {
			return FUsed;
		}

		protected bool IsPartOfFullRest()
		// This method determines if a logger in OFF duty status is off long enough to qualify as part of a continuous full rest
		{
			int ElapsedTimeAtCurrentOffDutyStart;               // Time elapsed from the start of this log record
			// Hold position
			int HoldPosition = FLogData.Start;
			FLogData.MoveToStartOfCurrentRest();
			// Get the elapsed time of the start of this off duty period
			ElapsedTimeAtCurrentOffDutyStart = FLogData.Start;
			// Find current off duty period
			FLogData.MoveOffRest(1);
			// Calculate the total time off duty
			bool result = (FLogData.Start - ElapsedTimeAtCurrentOffDutyStart) >= FJur.MinFullRestSize;
			FLogData.JumpTo = HoldPosition;
			return result;
		}
		#endregion
		#region Methods
		public static void RuleTypeToLimits(TJurisdiction jurisdiction, TViolationIndicator ruleType, ref int limitSize, ref int restReqSize, ref int multidayNumDays) {
			TTimeAccumulator.MetaClass.fInstance.RuleTypeToLimits(jurisdiction, ruleType, ref limitSize, ref restReqSize, ref multidayNumDays);
		}

		public override void Initialize() {
			FUsed = 0;
			FHoldUsed = 0;
			ClearViolationTracking();
		}

		public override void ProcessSegment() {
			TTimeAccumulator _dummyResolver = this;
			if (AccumulatableTime())
				FUsed += FLogData.Length;
			if ((_dummyResolver.Available < 0) && (FJur.Jurisdictions as TJurisdictions).IsSameJurisdiction(FJur, FLogData.JurisCode, FLogData.Start)) {
				TrackViolation();
				_dummyResolver.TrackAtLimit();
			}
		}

		public virtual void ReportAnyViolations() {
			int limitSize = 0;
			int restReqSize = 0;
			int multidayNumDays = 0;
			if (FViolationFound) {
				((TTimeAccumulator.MetaClass) GetMetaClass()).RuleTypeToLimits(FJur, FRuleType, ref limitSize, ref restReqSize, 
					ref multidayNumDays);
				FViolationGateway.NoteViolation(FLogData.DriverCode, FJur.Name, FRuleType, 
						FViolationStart, FViolationFinish, FTimeInViolation, FTotalTimeInViolation, 
						FHighestTimeOverLimit, FCurRestDeficit, 
						limitSize, restReqSize, multidayNumDays);
				ClearViolationTracking();
			}
		}

		public virtual void ReportAnyViolationsIfOutOfViol() {
			TTimeAccumulator s = this;
			if (!FViolationGateway.ReportViolationsOnlyAtFullRest) {
				if (FViolationFound && (s.Used < FLimit))
					ReportAnyViolations();
			}
		}

		public void RestoreSavedResults() {
			FUsed = FHoldUsed;
		}

		public virtual void ReCalcViolation(int fromTs) {
			// no-op
		}

		// Manage deferral flags in derived classes
		public virtual void SetDeferralInfo(bool deferring, TDeferralResult deferralResult) {
			FDeferring = deferring;
			FDeferralResult = deferralResult;
		}

		public void SaveCurrentResults() {
			FHoldUsed = FUsed;
		}

		public virtual void Reset() {
			ClearViolationTracking();
			FDeferring = false;
			FDeferralResult = TDeferralResult.deferralResultNotUsed;
		}

		public virtual void Zero() {
			FUsed = 0;
			FAtLimit = 0;
			FLimitFound = false;
		}

		public void SetLogData(TLogData aLogData) {
			FLogData = aLogData;
		}
		#endregion
		#region Fields
		protected int FAtLimit;
		protected bool FLimitFound;
		#endregion
		#region Properties
		public int AtLimit { get { return FAtLimit; } }
		public int Available { get { TTimeAccumulator _dummyResolver = this; return _dummyResolver.GetAvailable(); } }
		public int CurRestDeficit { get { return FCurRestDeficit; } set { FCurRestDeficit = value; } }
		public int Limit { get { return FLimit; } set { FLimit = value; } }
		public int Used { get { return GetUsed(); } set { FUsed = value; } }
		public int ViolationFinish { get { return FViolationFinish; } }
		public bool ViolationFound { get { return FViolationFound; } }
		public int ViolationStart { get { return FViolationStart; } }
		public TViolationIndicator RuleType { get { return FRuleType; } }
		public int TimeInViolation { get { return FTimeInViolation; } }
		#endregion
	}
}
