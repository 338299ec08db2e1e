/*
 * A spanning calculator that grants a shift extension when the shift accumulator in slot 2 reports
 * a violation at a rest boundary. When a rest is found, it checks two things: the shift must not
 * be too long even with the extension, and extensions must not have been overused. If both checks
 * pass, it records the violation's start and finish as a pair of moments on the log data's
 * shift-extension timeline, before the base handling zeroes the accumulators. While segments are
 * fed, the segment ending at the audit timestamp captures the log's ShiftExtended flag.
 * GetShiftAvailable then uses that flag to add the extension size.
 */
namespace PrireTo.Audit
{
	internal class TShiftExtensionSpanningCalculator : TSpanningCalculator
	{
		public override TSpanningCalculator.MetaClass GetMetaClass()
		{
			return PrireTo.Audit.TShiftExtensionSpanningCalculator.MetaClass.fInstance;
		}
		
		
		/// <summary>
		/// Marks the timeline as shared, then adds a start moment (true) and a finish moment
		/// (false) spanning the slot-2 violation.
		/// </summary>
		protected void AddShiftExtension()
		{
			this.FLogData.ShiftExtTimeline.Shared = true;
			this.FLogData.ShiftExtTimeline.AddMoment(this.FAccumulators[2].ViolationStart, true);
			this.FLogData.ShiftExtTimeline.AddMoment(this.FAccumulators[2].ViolationFinish, false);
		}
		
		
		protected override void CreateReauditRangeCalculator()
		{
			this.FReauditRangeCalculator = new TShiftExtensionReauditRangeCalculator(this.FLogData, this.FJur, this.FViolationGateway);
		}
		
		
		/// <summary>
		/// Example: a base value of 3600 with ShiftExtensionSize 7200 gives 10800 when the shift is
		/// extended, and stays 3600 otherwise.
		/// </summary>
		protected override int GetShiftAvailable()
		{
			int result = base.GetShiftAvailable();
			if (this.FIsShiftExtended)
				result = result + this.FJur.ShiftExtensionSize;
			return result;
		}
		
		
		/// <summary>
		/// When work may continue beyond the extension, compares the violation's finish with the
		/// point the limit was reached plus the extension. Otherwise compares total used shift time
		/// with the limit plus the extension.
		/// </summary>
		protected bool IsShiftTooLong()
		{
			if (this.FJur.ShiftExtCanWorkBeyondExt)
				return this.FAccumulators[2].ViolationFinish > this.FAccumulators[2].AtLimit + this.FJur.ShiftExtensionSize;
			else
				return this.FAccumulators[2].Used > this.FAccumulators[2].Limit + this.FJur.ShiftExtensionSize;
		}
		
		
		/// <summary>
		/// Delegates to the log data, passing 0 and the jurisdiction's days per cycle, uses per
		/// cycle and reset size.
		/// </summary>
		protected bool IsTooFrequentlyUsed()
		{
			return this.FLogData.FindShiftExtensionOveruse(0, this.FJur.ShiftExtDaysPerCycle, this.FJur.ShiftExtUsesPerCycle, this.FJur.ShiftExtResetSize);
		}
		
		
		/// <summary>
		/// The || short-circuits, so IsTooFrequentlyUsed is only evaluated when the shift is not
		/// too long.
		/// </summary>
		protected bool QualifiesForExtension()
		{
			bool result = true;
			if (this.IsShiftTooLong() || this.IsTooFrequentlyUsed())
				return false;
			return result;
		}
		
		
		protected override void RestFound()
		{
			// This must run before base.RestFound, which zeroes the accumulators and moves the
			// cursor to the rest watcher's restart point.
			if (this.FAccumulators[2].ViolationFound && this.QualifiesForExtension())
				this.AddShiftExtension();
			base.RestFound();
		}
		
		
		protected override void SendSegmentToAccumulators()
		{
			base.SendSegmentToAccumulators();
			// Only the segment ending exactly at the audit timestamp updates the flag, so the flag
			// reflects the extension state at that moment.
			if (this.FLogData.Finish == this.Timestamp)
				this.FIsShiftExtended = this.FLogData.ShiftExtended;
		}
		
		public TShiftExtensionSpanningCalculator(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, aViolationGateway)
		{
			
		}
		
		public TShiftExtensionSpanningCalculator(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			: base(aLogData, aJur, curRuleType, aViolationGateway)
		{
			
		}
		
		public TShiftExtensionSpanningCalculator(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			: base(aLogData, aJuris, aViolationGateway)
		{
			
		}
		
		public bool IsShiftExtended { get {
				return this.FIsShiftExtended;
			}
			}
		/// <summary>
		/// Set while segments are fed; read by GetShiftAvailable and IsShiftExtended.
		/// </summary>
		protected bool FIsShiftExtended;
		public class MetaClass : PrireTo.Audit.TSpanningCalculator.MetaClass
		{
			internal static readonly TShiftExtensionSpanningCalculator.MetaClass fInstance;
			
			
			public MetaClass()
				: base()
			{
				
			}
			
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationGateway aViolationGateway)
			{
				return new TShiftExtensionSpanningCalculator(aLogData, aJur, aViolationGateway);
			}
			
			
			public override object @new(TLogData aLogData, TJurisdictions aJuris, TViolationGateway aViolationGateway)
			{
				return new TShiftExtensionSpanningCalculator(aLogData, aJuris, aViolationGateway);
			}
			
			
			public override object @new(TLogData aLogData, TJurisdiction aJur, TViolationIndicator curRuleType, TViolationGateway aViolationGateway)
			{
				return new TShiftExtensionSpanningCalculator(aLogData, aJur, curRuleType, aViolationGateway);
			}
			
			
			public static TShiftExtensionSpanningCalculator.MetaClass Instance { get {
					return PrireTo.Audit.TShiftExtensionSpanningCalculator.MetaClass.fInstance;
				}
				}
			public override System.Type ActualType { get {
					return typeof(TShiftExtensionSpanningCalculator);
				}
				}
			static MetaClass()
			{
				fInstance = new PrireTo.Audit.TShiftExtensionSpanningCalculator.MetaClass();
			}
		}
	}
}
