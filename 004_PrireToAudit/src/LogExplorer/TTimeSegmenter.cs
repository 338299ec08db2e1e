using System;

namespace PrireTo.Audit
{
	/// <summary>
	/// This class is used for half-closed half-open time range segments.  The first
	/// time segment begins at the beginning of time.  Each subsequent segment begins
	/// with the last.  The last member of all segments always match the equivalent 
	/// member of the previous segment and the first member of all segments always
	/// match the equivalent member of the prior segment.
	/// 
	/// Example:
	/// 
	///  |---------------|---------------|
	///  |00            6|            12|
	///  
	///  The first member (time 00) is contained only in the first segment.  The last
	///  member is really 12 hours plus one time unit, so the smallest (finest) 
	///  possible time unit is presumed.  
	///  
	///  To use this to evaluate the quarter hour before midnight and the  quarter
	///  hour after midnight, the members of the segments would be 'after (or
	///  equal to) December 31 - 0h 15m, and before midnight' and
	///  'equal after (or equal to) January 1, 0h 00m, and before or equal to 0h 15m.
	///  This would result in a dual notation overlap for midnight January 1.
	/// </summary>
	internal class TTimeSegmenter : System.IDisposable
	{
		public TTimeSegmenter()
		{
			 FDriverCode = ""; FDefaultJurisdiction = "Null"; 
			 FDefaultSpeedLimit = 65.0F; FDriverTimezoneId = 0; FLogStartTime = 0; FStart = 0; 
			 // The timelines built below are not added to FTimelines here. Only timelines given to
			 // AddTimeline are moved by Next, Prior and PublishData.
			 FTimelines = new TTimelines(); FTimelines.OwnsObjects = false;
			 AnchorTimeline = new TAnchorTimeline(); DutyTimeline = new TDutyTimeline(); 
			 JurisdictionTimeline = new TJurisdictionTimeline(); 
			 LogDistanceTimeline = new TLogDistanceTimeline();
			 // LogStartTimeline takes DutyTimeline and AnchorTimeline, so those two must be
			 // created before it.
			 LogStartTimeline = new TLogStartTimeline(DutyTimeline, AnchorTimeline); 
			 OilTimeline = new TOilTimeline(); DeferralTimeline = new TDeferralTimeline();
			 ShiftExtTimeline = new TShiftExtTimeline(); ShortRestTimeline = new TMemoryTimeline();
			 SpeedLimitTimeline = new TSpeedLimitTimeline(); SplitRestTimeline = new TRestTimeline(); 
			 ShiftRestTimeline = new TRestTimeline(); 
			 MultidayResetTimeline = new TMultidayResetTimeline();
		}
		protected TLogData FLogData;
		protected TOffRestFinder OffRestFinder;
		protected TPriorMinRestFinder PriorMinRestFinder;
		protected TNextMinRestFinder NextMinRestFinder;
		protected TNextTotalRestFinder NextTotalRestFinder;
		protected TShiftExtensionOveruseFinder ShiftExtensionOveruseFinder;
		protected TShortRestPossibilityFinder ShortRestPossibilityFinder;
		protected TShortRestSpinupStartFinder ShortRestSpinupStartFinder;
		protected TStartOfCurrentRestFinder StartOfCurrentRestFinder;
		protected string FDriverCode= null;
        protected int FFinish;
        protected int FStart = 0;
		protected TTimelines FTimelines= null;
		protected string FDefaultJurisdiction= "Null";
		protected float FDefaultSpeedLimit = 65.0F;
		protected int FDriverTimezoneId= 0;
		protected int FLogStartTime= 0;

		private void SetDefaultJurisdiction(string Value)
		{
			FDefaultJurisdiction = Value;
			JurisdictionTimeline.DefaultJurisCode = Value;
		}

		private void SetDefaultSpeedLimit(float Value)
		{
			FDefaultSpeedLimit = Value;
			SpeedLimitTimeline.DefaultSpeedLimit = Value;
		}

		private void SetDriverTimezoneId(int Value)
		{
			FDriverTimezoneId = Value;
		}
	
		#region -- Methods --------------------------------------------------------
	
		public  TAnchorTimeline AnchorTimeline;

		public  TDutyTimeline DutyTimeline;

		public  TJurisdictionTimeline JurisdictionTimeline;

		public  TLogDistanceTimeline LogDistanceTimeline;

		public  TLogStartTimeline LogStartTimeline;

		public  TOilTimeline OilTimeline;

		public  TDeferralTimeline DeferralTimeline;

		public  TShiftExtTimeline ShiftExtTimeline;

		public  TMemoryTimeline ShortRestTimeline;

		public  TSpeedLimitTimeline SpeedLimitTimeline;

		public  TRestTimeline SplitRestTimeline;

		public  TRestTimeline ShiftRestTimeline;

		public  TMultidayResetTimeline MultidayResetTimeline;

		/// <summary>
		/// Each finder captures FLogData when it is built, so this must run after FLogData is set.
		/// Dispose(true) also expects these finders to exist.
		/// </summary>
		protected virtual  void Initialize()
		{
			NextMinRestFinder = new TNextMinRestFinder(FLogData); NextTotalRestFinder = new TNextTotalRestFinder(FLogData);
			OffRestFinder = new TOffRestFinder(FLogData); PriorMinRestFinder = new TPriorMinRestFinder(FLogData); 
			ShiftExtensionOveruseFinder = new TShiftExtensionOveruseFinder(FLogData); 
			ShortRestPossibilityFinder = new TShortRestPossibilityFinder(FLogData); 
			ShortRestSpinupStartFinder = new TShortRestSpinupStartFinder(FLogData);
			StartOfCurrentRestFinder = new TStartOfCurrentRestFinder(FLogData);
		}

		protected int GetSegmentLength()
		{
			TTimeSegmenter aThis = this;
			return __Global.EsTimestampDiff(aThis.Start, aThis.Finish);
		}
	
		protected  void FindPositionOnTimelines()
		{
			int i;
			int i_2;
			i_2 = FTimelines.Count - 1;
			if (i_2 >= (i = 0)) 
			{
				i_2++; 
				do 
				{
					// Each timeline moves to its last change at or before FStart, so its value
					// applies to the current segment.
					FTimelines[i].MoveOnOrBefore(FStart);
					i++;
				} while (i != i_2);
			}
		}
	
		protected virtual void PublishData()
		{
			TTimeSegmenter Self = this;
			Self.FindPositionOnTimelines();
		}
	
		protected void SetDriverCode(string value)
		{
			int i;
			int i_2;
			FDriverCode = value;
			i_2 = FTimelines.Count - 1;
			if (i_2 >= (i = 0)) 
			{
				i_2++;
				do 
				{
					FTimelines[i].DriverCode = FDriverCode;
					// LogStartTime is pushed again here so every timeline carries both values
					// together.
					FTimelines[i].LogStartTime = FLogStartTime;
					i += 1;
				} while (i != i_2);
			}
		}
	
		protected virtual void SetJumpTo(int value)
		{
			int Temp;
			if (value < int.MaxValue)
			{
				// Build the segment containing value. With change points at 480 and 600, value 500
				// gives Start 480 and Finish 600. Prior from 501 finds 480, and Next from 500
				// finds 600.
				FStart = value + 1; Prior(); Temp = FStart; FFinish = value; Next(); FStart = Temp;
			}
			else
			{
				// Jumping to int.MaxValue parks the segmenter at the open end, with Start equal to
				// Finish.
				FStart = int.MaxValue; FFinish = int.MaxValue;
			}
		
			PublishData();
		}
	
		protected void SetLogStartTime(int value)
		{
			int i;
			int i_2;
			FLogStartTime = value;
			i_2 = FTimelines.Count - 1;
			if (i_2 >= (i = 0)) 
			{
				i_2++;
				do 
				{
					FTimelines[i].LogStartTime = FLogStartTime;
					i += 1;
				} while (i != i_2);
			}
		}
	
		#region IDisposable Members

		protected bool FDisposed = false;
		protected virtual  void Dispose(bool disposing)
		{
			if (!FDisposed)
			{
				if (disposing)
				{
					OffRestFinder.Dispose(); PriorMinRestFinder.Dispose(); NextMinRestFinder.Dispose(); 
					NextTotalRestFinder.Dispose(); 
					ShiftExtensionOveruseFinder.Dispose(); 
					ShortRestPossibilityFinder.Dispose(); 
					ShortRestSpinupStartFinder.Dispose(); StartOfCurrentRestFinder.Dispose(); 
					DutyTimeline.Dispose(); JurisdictionTimeline.Dispose(); LogDistanceTimeline.Dispose(); 
					LogStartTimeline.Dispose(); OilTimeline.Dispose(); DeferralTimeline.Dispose(); 
					ShiftExtTimeline.Dispose(); SpeedLimitTimeline.Dispose();
				}
				// FLogData is dropped on every path, including a call made with disposing false.
				FLogData = null ;
			}
		}

		public void Dispose()
		{
			// Call the virtual method void Dispose(bool disposing) that will do the actual work of disposing of resources.
			Dispose(true);
			// Take yourself off of the finalization queue 
			// to prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}
		#endregion
	
		public void AddTimeline(TTimeline aTimeline, bool isShared)
		{
			// Shared timelines set segment boundaries in Next and Prior. Unshared ones are only
			// positioned by PublishData.
			aTimeline.Shared = isShared; FTimelines.Add(aTimeline);
		}

		public void FindPriorMinRest(int size)
		{
			PriorMinRestFinder.Execute(size);
		}

		public void FindNextMinRest(int size)
		{
			NextMinRestFinder.Execute(size);
		}
	    
		public  void FindNextTotalRest(int minSize)
		{
			NextTotalRestFinder.Execute(minSize);
		}

		public  void FindNextTotalRest(int minSize, ref int restLength) 
		{
			TTimeSegmenter aThis = this;
			aThis.FindNextTotalRest(minSize);
			// The length is that of the whole rest found, which can exceed minSize.
			restLength = NextTotalRestFinder.Length;
		}
	    
		public  bool FindShiftExtensionOveruse(int aLogStartTime, int daysPerCycle, int usesPerCycle, 
		int resetSize)
		{
			ShiftExtensionOveruseFinder.Execute(aLogStartTime, daysPerCycle, usesPerCycle, resetSize);
			return ShiftExtensionOveruseFinder.ShiftExtOverUsed;
		}
	    
		public  bool FindShortRestPossibility(int fullRestSize, int minShortRestSize, int maxWorkTime, 
		ref int noShortRestZoneStart, ref int noShortRestZoneFinish)
		{
			bool result;
			ShortRestPossibilityFinder.Execute(fullRestSize, minShortRestSize, maxWorkTime);
			result = ShortRestPossibilityFinder.IsPossible;
			noShortRestZoneStart = ShortRestPossibilityFinder.NoShortRestZoneStart;
			noShortRestZoneFinish = ShortRestPossibilityFinder.NoShortRestZoneFinish;
			return result;
		}
	    
		public  void FindShortRestSpinupStart(int fullRestSize, int minShortRestSize, int maxWorkTime, 
		int aLogStartTime, int lookBackLogCount)
		{
			ShortRestSpinupStartFinder.Execute(fullRestSize, minShortRestSize, maxWorkTime, aLogStartTime, lookBackLogCount);
		}

		public  void MoveOffRest(int searchDirection)
		{
			OffRestFinder.Execute(searchDirection);
		}
	
		public  void MoveToStartOfCurrentRest()
		{
			StartOfCurrentRestFinder.Execute();
		}
	
		public virtual  void Next()
		{
			TTimeSegmenter Self = this;
			FStart = Self.Finish;
			// At the open end, Finish stays at int.MaxValue and Start takes that value too, so
			// Start < int.MaxValue tests the end.
			if (FFinish < int.MaxValue) 
			{
				int i;
				int i_2;
				int LTemp_1;  //Most Restrictive time list
				LTemp_1 = int.MaxValue;
				i_2 = FTimelines.Count - 1;
				if (i_2 >= (i = 0)) 
				{
					i_2++;
					do 
					{
						if (FTimelines[i].Shared) 
						{
							// Each shared timeline moves to its first change after the current
							// Finish. If the next changes are at 650 and 700, Finish becomes 650.
							if (Self.Finish < int.MaxValue) FTimelines[i].MoveOnOrAfter(Self.Finish + 1);
							if (FTimelines[i].Timestamp < LTemp_1) LTemp_1 = FTimelines[i].Timestamp;
						}
						i++;
					} while (i != i_2);
				}
				// With no shared timeline, Finish becomes int.MaxValue and the next step ends the
				// log.
				FFinish = LTemp_1;
			}
			PublishData();
		}
	
		public virtual  void Prior()
		{   
			TTimeSegmenter Self = this;
			int LTemp;
			// At the first segment, Prior only sets Finish to int.MinValue, and Start stays at
			// int.MinValue. Callers test either value to stop going backward.
			if (Self.Start == int.MinValue) 
			{
				FFinish = int.MinValue;
			}
			else
			{
				FFinish = Self.Start;
				LTemp = int.MinValue;
		
				int Temp;
				int i;
				int i_2;
				i_2 = FTimelines.Count - 1;
				if (i_2 >= (i = 0)) 
				{
					i_2++;
					do 
					{
						if (FTimelines[i].Shared) 
						{
							Temp = Self.Start;
							if (Temp > int.MinValue)  Temp -= 1;
							// Each shared timeline moves to its last change strictly before Start.
							// The latest of these becomes the new Start, and int.MinValue is used
							// if there are none.
							FTimelines[i].MoveOnOrBefore(Temp);
							if (FTimelines[i].Timestamp > LTemp) LTemp = FTimelines[i].Timestamp;
						}
						i++;
					} while (i != i_2);
				}
			
				FStart = LTemp;
			}
		
			PublishData();
		}

		public virtual TTimeSegmenter.MetaClass GetMetaClass()
		{
			return MetaClass.fInstance;
		}
		#endregion
	
		#region -- Property Methods -----------------------------------------------
		public string DefaultJurisdiction
		{
			get 
			{
				return FDefaultJurisdiction;
			}
			set 
			{
				TTimeSegmenter Self = this;
				Self.SetDefaultJurisdiction(value);
			}
		}
		public float DefaultSpeedLimit
		{
			get 
			{
				return FDefaultSpeedLimit;
			}
			set 
			{
				TTimeSegmenter Self = this;
				Self.SetDefaultSpeedLimit(value);
			}
		}
		public string DriverCode
		{
			get 
			{
				return FDriverCode;
			}
			set 
			{
				TTimeSegmenter Self = this;
				Self.SetDriverCode(value);
			}
		}
	
		public int DriverTimezoneId
		{
			get 
			{
				return FDriverTimezoneId;
			}
			set 
			{
				TTimeSegmenter Self = this;
				Self.SetDriverTimezoneId(value);
			}
		}
		public int Finish
		{
			get 
			{
				return FFinish;
			}
		}
	
		public int JumpTo
		{
			set
			{
				SetJumpTo(value);
			}
		}
	
		public int Length
		{
			get
			{
				TTimeSegmenter Self = this;
				return Self.GetSegmentLength();
			}
		}
	
		public int LogStartTime
		{
			get 
			{
				return FLogStartTime;
			}
			set 
			{
				TTimeSegmenter Self = this;
				Self.SetLogStartTime(value);
			}
		}
	
		public int Start
		{
			get 
			{
				return FStart;
			}
		}
		#endregion
	
		public  class MetaClass 
		{
			internal static readonly MetaClass fInstance = new MetaClass();
		
			public static MetaClass Instance
				{ get { return fInstance; } }
	        
			public virtual Type ActualType
				{ get { return typeof(TTimeSegmenter); } }
	        
			public virtual object @new()
			{
				return new TTimeSegmenter();
			}
		}
	}
}
