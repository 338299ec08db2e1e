/*
 * Holds one multiday calculator for each distinct jurisdiction met in a time range and feeds log
 * segments to all of them. CreateMultidayCalculatorsForTimeRange walks the log's jurisdiction
 * timeline to build the list and set each calculator's Earliest and Latest day bounds. Audit then
 * initializes every calculator, lays out their day windows and anchors the log at the earliest
 * spin-up date any calculator needs. It notes restart changes and steps through the log segments
 * from that point, handing each one with its log day to every calculator. The log's position is
 * put back where it was when Audit began.
 */
using System;

namespace PrireTo.Audit
{
	internal class TMultidayCalculatorList : TObjectList {
		private TLogData FLogData;
		private TJurisdictions FJurs;
		private TViolationGateway FViolationGateway;
		private TMultiDayDetailsEvent FOnMultidayDetails;

		#region Method
			
		private void CreateDayArray(int start)
		{
			for (int i = 0, _e = this.Count - 1; i <= _e; ++i)
			{
				this[i].CreateDayArray(start);
			}
			return ;
		}
		
		/// <summary>
		/// Lowest spin-up date among the calculators; Int32.MaxValue for an empty list.
		/// </summary>
		private int GetEarliestSpinupDate(int aStart)
		{
			int result = int.MaxValue;

			for (int i = 0, _e = this.Count - 1; i <= _e; ++i)
			{
				if (this[i].GetFirstSpinupDate(aStart) < result)
					result = this[i].GetFirstSpinupDate(aStart);
			}
			return result;
		}
		
		private void AddSegmentToCalculators(int currentDay)
		{
			for (int i = 0, _e = this.Count - 1; i <= _e; ++i)
			{
				this[i].AddSegment(LogData.Start, LogData.Finish, currentDay, LogData.DutyStatus);
			}
		}
		
		private void FindAndNoteRestartChanges(int start, int finish)
		{
			for (int i = 0, _e = this.Count - 1; i <= _e; ++i)
			{
				this[i].FindAndNoteRestartChanges(start, finish);
			}
			return ;
		}

		#endregion
		
		/// <summary>
		/// Returns the first index whose FullJurisditionName matches, or -1. Setting index to Count
		/// ends the loop.
		/// </summary>
		protected int FindByJurisdictionName(string jurisdictionFullName)
		{
			int result = -1;
			int index = 0;
			while (index < Count)
			{
				if (this[index].FullJurisditionName == jurisdictionFullName) {
					result = index;
					index = Count;
				}
				++index;
			}

			return result;
		}

		#region Property
		
		[System.Runtime.CompilerServices.IndexerName("Items")]
		public TMultidayCalculatorBase this[int index] {
			get { return GetItem(index); }
			set { SetItem(index, value); }
		}

		public TLogData LogData {
			get { return FLogData; }
			set { FLogData = value; }
		}

		public TJurisdictions Jurs {
			get { return FJurs; }
			set { FJurs = value; }
		}

		public TViolationGateway ViolationGateway {
			get { return FViolationGateway; }
			set { FViolationGateway = value; }
		}

		public TMultiDayDetailsEvent OnMultidayDetails {
			get { return FOnMultidayDetails; }
			set { FOnMultidayDetails = value; }
		}
		
		#endregion
		
		/// <summary>
		/// Items that are not TMultidayCalculatorBase come back as null.
		/// </summary>
		protected TMultidayCalculatorBase GetItem(int index)
		{
			return base[index] as TMultidayCalculatorBase;
		}
		
		protected void SetItem(int index, TMultidayCalculatorBase value)
		{
			base[index] = value;
		}

		public static TMultidayCalculatorList CreateMultidayCalculatorsForTimeRange(int start, int finish, TLogData logData, TJurisdictions jurs, TViolationGateway violationGateway, TMultiDayDetailsEvent onMultidayDetails)
		{
			return TMultidayCalculatorList.MetaClass.fInstance.CreateMultidayCalculatorsForTimeRange(start, finish, logData, jurs, violationGateway, onMultidayDetails);
		}
		
		public void Audit(int start, int finish)
		{
			// Saved so the log can be jumped back here once the audit is done.
			int save_start = LogData.Start;

			// Order matters: calculators are initialized before their day windows are created at
			// start, and restart changes are noted before any segment is added.
			this.Initialize();

			this.CreateDayArray(start);

			int segDate;
			// Derive the anchor time needed to spin up this data by checking each calculator for its spinup need.
			int spinupAt = this.GetEarliestSpinupDate(start);

			LogData.AnchorTimeline.QuickInsert(spinupAt);

			this.FindAndNoteRestartChanges(start, finish);

			int aCurrentDaysDate = System.Int32.MinValue;

			LogData.LogStartTimeline.Shared = true;

			LogData.JumpTo = spinupAt;

			bool isFinal = false;

			// Stops once a segment starts after finish. A segment starting at Int32.MaxValue is
			// still added, and then it ends the loop.
			while (!((LogData.Start > finish) || isFinal))
			{
				if (LogData.Start == System.Int32.MaxValue)
					isFinal = true;

				// Each segment is filed under the log day its start falls in.
				segDate = __Global.GetLogStartForTimestamp(LogData.Start, LogData.LogStartTime);
				if (aCurrentDaysDate != segDate)
					aCurrentDaysDate = segDate;

				this.AddSegmentToCalculators(aCurrentDaysDate);

				LogData.LogStartTimeline.Shared = true;
				LogData.Next();
			}

			LogData.JumpTo = save_start;
		}
		
		public void ClearAuditedThrough()
		{
			for (int i = 0, _e = this.Count - 1; i <= _e; ++i)
				this[i].AuditedThrough = System.Int32.MinValue;
		}
		
		public void Initialize()
		{
			for (int i = 0, _e = this.Count - 1; i <= _e; ++i)
			{
				this[i].Initialize();
				this[i].OnMultidayDetails = OnMultidayDetails;
			}
		}
		
		public void SynchRestartChanges()
		{
			for (int i = 0, _e = this.Count - 1; i <= _e; ++i)
			{
				this[i].SynchRestartChanges();
			}
		}

		public override TObjectList.MetaClass GetMetaClass() { return MetaClass.Instance; }

		public TMultidayCalculatorList()
		{
		}

		new public class MetaClass : TObjectList.MetaClass
		{
			public static MetaClass Instance
			{
				get { return TMultidayCalculatorList.MetaClass.fInstance; }
			}

			public override Type ActualType
			{
				get { return typeof( TMultidayCalculatorList ); }
			}

			internal static readonly TMultidayCalculatorList.MetaClass fInstance = new TMultidayCalculatorList.MetaClass();
			
			public override object @new()
			{
				return new TMultidayCalculatorList();
			}

			/// <summary>
			/// Each pass covers the range from finishCompare up to startCompare, the next
			/// jurisdiction change, clipped to start and finish. Clipping startCompare to finish
			/// ensures the loop ends.
			/// </summary>
			public virtual TMultidayCalculatorList CreateMultidayCalculatorsForTimeRange(int start, int finish, TLogData logData, TJurisdictions jurs, TViolationGateway violationGateway, TMultiDayDetailsEvent onMultidayDetails)
			{

				int finishCompare;
				int startCompare;
				
				string jurisCode;

				TMultidayCalculatorBase calculator;
				TJurisdiction jurisdiction;
				int index;
				TMultidayCalculatorList result = new TMultidayCalculatorList();
				result.LogData = logData;
				result.Jurs = jurs;
				result.ViolationGateway = violationGateway;
				result.OnMultidayDetails = onMultidayDetails;
				jurisCode = logData.DefaultJurisdiction;
				logData.JurisdictionTimeline.MoveOnOrBefore(start);
				finishCompare = logData.JurisdictionTimeline.Timestamp;

				while (true)
				{
					if (finishCompare >= finish)
						break;

					// Until the timeline has a real entry, DefaultJurisdiction stays in force.
					if (logData.JurisdictionTimeline.Timestamp > System.Int32.MinValue)
						jurisCode = logData.JurisdictionTimeline.JurisCode;

					logData.JurisdictionTimeline.Next();
					startCompare = logData.JurisdictionTimeline.Timestamp;

					// That timeline continues on past the ends of this LogData, so we have to prevent that.
					if (finishCompare < start)
						finishCompare = start;
					if (startCompare > finish)
						startCompare = finish;

					// The jurisdiction is looked up by code as effective at the beginning of the
					// range.
					jurisdiction = jurs.FindByNameAndEffectiveDate(jurisCode, finishCompare);

					// Now we instantiate a new Calculator for the range we just found.
					index = result.FindByJurisdictionName(jurisdiction.FullName);
					if (index == -1)
					{
						calculator = new TMultidayCalculator(logData, jurisdiction, violationGateway);
						calculator.Earliest = __Global.GetLogStartForTimestamp(finishCompare, logData.LogStartTime);
						calculator.Latest = __Global.GetLogStartForTimestamp(startCompare, logData.LogStartTime);
						// Now ensure we capture the rest of the last day.
						if (calculator.Latest != startCompare)
							calculator.Latest = calculator.Latest + TAuditGlobal.cDate;

						result.Add(calculator);
					}
					else
					{
						// Extending an existing calculator over an additional segment range
						result[index].Latest = __Global.GetLogStartForTimestamp(startCompare, logData.LogStartTime);
						// Now ensure we capture the rest of the last day.
						if (result[index].Latest != startCompare)
							result[index].Latest = result[index].Latest + TAuditGlobal.cDate;
					}
					finishCompare = startCompare;
				}

				return result;
			}
		}
	}
}
