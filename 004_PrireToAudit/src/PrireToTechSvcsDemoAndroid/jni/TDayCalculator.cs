/*
 * Runs one jurisdiction's per-day checks over a range of log segments. The constructor builds a
 * rest checker, an off-duty tracker and a list of per-day accumulators. It adds driving and
 * on-duty accumulators only when those limits differ from 15*TAuditGlobal.cDate. Callers set
 * LogData and ViolationGateway first. CalculateRange then passes both to every helper, steps
 * through the log one segment at a time, and at each start of a log asks the helpers to report
 * violations.
 */
using System;

namespace PrireTo.Audit
{
	internal class TDayCalculator: IDisposable
	{
		protected TLogData FLogData;
		protected TJurisdiction FJurisdiction;
		protected TViolationGateway FViolationGateway;
		protected TOffDutyPerDayTracker OffDutyPerDayTracker;
		protected TMandatoryRestChecker MandatoryRestChecker;
		protected bool disposed;

		public TTimeAccumulatorList PerDayAccumulatorList;

		/// <summary>
		/// Reads the current LogData and ViolationGateway, so it must run after both are set.
		/// CalculateRange calls it on every run, so helpers swapped in through the setters are
		/// wired there too.
		/// </summary>
		protected void WirePerDayAccumulator()
		{
			MandatoryRestChecker.SetLogData(LogData);
			MandatoryRestChecker.SetViolationGateway(ViolationGateway);
			PerDayAccumulatorList.SetLogData(FLogData);
			PerDayAccumulatorList.SetViolationGateway(ViolationGateway);
			OffDutyPerDayTracker.SetLogData(FLogData);
			OffDutyPerDayTracker.SetViolationGateway(ViolationGateway);
		}

		/// <summary>
		/// Guarded by disposed, so a second call does nothing. The three helpers are disposed only
		/// when disposing is true. The jurisdiction, gateway and log data are only dereferenced,
		/// not disposed.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			if(!disposed)
			{
				if(disposing)
				{
					PerDayAccumulatorList.Dispose();
					OffDutyPerDayTracker.Dispose();
					MandatoryRestChecker.Dispose();
				}
				FJurisdiction=null;
				FViolationGateway=null;
				FLogData=null;
				PerDayAccumulatorList=null;
				OffDutyPerDayTracker=null;
				MandatoryRestChecker=null;
				disposed = true;
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public TDayCalculator(TJurisdiction aJurisdiction)
		{
			disposed = false;
	        FJurisdiction = aJurisdiction;
			MandatoryRestChecker = new TMandatoryRestChecker(FJurisdiction);
			PerDayAccumulatorList = new TTimeAccumulatorList();
			PerDayAccumulatorList.OwnsObjects = true;
			OffDutyPerDayTracker = new TOffDutyPerDayTracker(FJurisdiction);
			// Both driving accumulators report under TViolationIndicator.DrivingPerDay. Neither is
			// added when DrivingPerDay equals 15*TAuditGlobal.cDate, which is the value
			// TJurisdiction stores when that limit is zero in its config.
			if (FJurisdiction.DrivingPerDay != (15*TAuditGlobal.cDate)) {
				TPerDayDrivingAccumulator perDayDrivingAccumulator;
				perDayDrivingAccumulator = 
					new TPerDayDrivingAccumulator(aJurisdiction, TViolationIndicator.DrivingPerDay);
				PerDayAccumulatorList.Add(perDayDrivingAccumulator);
				TTwoDayDrivingAccumulator twoDayDrivingAccumulator;
				twoDayDrivingAccumulator = 
					new TTwoDayDrivingAccumulator(aJurisdiction, TViolationIndicator.DrivingPerDay);
				PerDayAccumulatorList.Add(twoDayDrivingAccumulator);
			}
			if (FJurisdiction.OnDutyPerDay != (15*TAuditGlobal.cDate)) {
				TPerDayOnDutyAccumulator perDayOnDutyAccumulator;
				perDayOnDutyAccumulator = new TPerDayOnDutyAccumulator(aJurisdiction);
				PerDayAccumulatorList.Add(perDayOnDutyAccumulator);
			}
		}

		public string GetJurisdictionFullName()
		{
			return Jurisdiction.FullName;
		}

		public virtual void CalculateRange(int start, int finish)
		{
	        Boolean oldShared;
	        // oldShared is true when the timeline was not shared before. Shared is forced on for
	        // the run and switched back off at the end only in that case, so a timeline that was
	        // already shared stays shared.
	        oldShared = !FLogData.LogStartTimeline.Shared;
	        FLogData.LogStartTimeline.Shared = true;
	        FLogData.JumpTo = start;
			WirePerDayAccumulator();
			PerDayAccumulatorList.ResetAllAccumulators();
			// Each segment is processed before Next. Once Next lands on the start of a log, the
			// finished log is reported. The off-duty tracker's deferral info goes to the
			// accumulators after that tracker reports and before the accumulators report.
			while (true) {
				if (FLogData.Start >= finish)
						break;
				OffDutyPerDayTracker.ProcessSegment();
				PerDayAccumulatorList.ProcessSegment();
				FLogData.Next();
				if (FLogData.AtStartOfLog) {
					MandatoryRestChecker.ReportAnyViolations();
					OffDutyPerDayTracker.ReportAnyViolations();
					PerDayAccumulatorList.SetDeferralInfo(OffDutyPerDayTracker.IsDeferring,
	                                           OffDutyPerDayTracker.DeferralResult);
					PerDayAccumulatorList.ReportAnyViolations();
				}
			}
			// Resetting again keeps this range's totals from carrying into the next call.
			PerDayAccumulatorList.ResetAllAccumulators();
	        if (oldShared) FLogData.LogStartTimeline.Shared = false;
		}

		public virtual void SetViolationGateway(TViolationGateway val) {
			FViolationGateway = val;
		}

		public virtual void SetMandatoryRestChecker(TMandatoryRestChecker restchecker) {
			MandatoryRestChecker = restchecker;
		}
		public virtual void SetLogData(TLogData val) {
			FLogData = val;
		}

		public void SetOffDutyPerDayTracker(TOffDutyPerDayTracker aOffDutyPerDayTracker) {
			OffDutyPerDayTracker = aOffDutyPerDayTracker;

		}
		public TLogData LogData
		{
			get { return FLogData; }
			set { SetLogData(value); }
		}

		public TViolationGateway ViolationGateway
		{
			get { return FViolationGateway; }
			set { SetViolationGateway(value); }
		}
		public TJurisdiction Jurisdiction
		{
			get { return FJurisdiction; }
			set { FJurisdiction = value; }
		}

		public class MetaClass {
			internal static readonly TDayCalculator.MetaClass fInstance;
			public MetaClass() {}
			public static TDayCalculator.MetaClass Instance {
				get { return fInstance; }
			}
			public virtual Type ActualType {
			get { return typeof( TDayCalculator ); }
			}
			static MetaClass() {
				fInstance = new TDayCalculator.MetaClass();
			}
			public virtual System.Object @new(TJurisdiction aJurisdiction) {
				return new TDayCalculator(aJurisdiction);
			}
		}
		public virtual TDayCalculator.MetaClass GetMetaClass() {
			return TDayCalculator.MetaClass.fInstance;
		}		
	}
}
