/*
 * Decides whether a rest run shorter than FullRestSize, but long enough to match the next total
 * rest, lies behind the current position. Execute gets the size of the next total rest and derives
 * the smallest acceptable run from it. It then walks backward through rest runs until one of at
 * least FullRestSize is met. IsPossible needs a qualifying run and non-rest time back to that full
 * rest within MaxWorkTime; the zone properties record where this stretch lies.
 */
using System;

namespace PrireTo.Audit
{
	internal class TShortRestPossibilityFinder : TLogExplorer
	{
		public TShortRestPossibilityFinder(TLogData aLogData) : base(aLogData)
		{
			FIsPossible = false;
		}
	
		#region -- Declarations ---------------------------------------------------

		protected int FFullRestSize;
		protected bool FIsPossible;
		protected int FMaxWorkTime;
		protected int FMinShortRestSize;
		protected int FNoShortRestZoneFinish;
		protected int FNoShortRestZoneStart;
		#endregion

		#region -- Methods --------------------------------------------------------
		protected virtual int MatchingShortRestSize(int finalRestSize)
		{
			// Example: FullRestSize 10 and a next total rest of 14 give 20 - 14 = 6; if
			// MinShortRestSize is 8, the result is raised to 8.
			int result = 2*FullRestSize - finalRestSize;
		
			if (result < MinShortRestSize)
			{
				result = MinShortRestSize;
			}
		
			return result;
		}

		public override void Execute()
		{
			int nextFullRestSize = 0;
			int priorSegCounter;
			int segCounter;
			int segSize;
			bool shortRestPossible;
		
			FLogData.MoveOffRest(-1);
			// nextFullRestSize receives the size found through the ref argument.
			FLogData.FindNextTotalRest(FullRestSize, ref nextFullRestSize);
		
			segSize = MatchingShortRestSize(nextFullRestSize);
		
			FLogData.MoveToStartOfCurrentRest();
			priorSegCounter = 0;
			segCounter = 0;
			shortRestPossible = false;
			// This stays at the starting segment's Finish unless a qualifying run is met.
			NoShortRestZoneFinish = FLogData.Finish;
		
			while (segCounter < FullRestSize)
			{
				FLogData.Prior();
				switch (FLogData.DutyStatus)
				{
					case LogExplorer.CNT_SLEEP_OFF_DUTY_PORT :
					case LogExplorer.CNT_SLEEP_OFF_DUTY_SLEEPER :
					case LogExplorer.CNT_PS :
						segCounter += FLogData.Length;
						break;
						
					default :
						// The rest run that just ended qualifies; qualifying runs further back
						// overwrite the zone finish and restart the work count.
						if (segCounter >= segSize && segCounter < FullRestSize)
						{
							shortRestPossible = true;
							NoShortRestZoneFinish = FLogData.Finish;
							priorSegCounter = 0;
						}
					
						segCounter = 0;
						// Only non-rest lengths are summed here; rest segments add nothing.
						priorSegCounter += FLogData.Length;
						break;
				}
			}
		
			FLogData.MoveToStartOfCurrentRest();
			// This is taken after the backward walk, so the zone opens where
			// MoveToStartOfCurrentRest lands within the full rest run that ended the loop.
			NoShortRestZoneStart = FLogData.Start;
		
			// At this point priorSegCounter holds the non-rest time between the earliest
			// qualifying run and the full rest before it.
			FIsPossible = shortRestPossible && priorSegCounter <= MaxWorkTime;
		}

		public virtual void Execute(int curFullRestSize, int curMinShortRestSize, int curMaxWorkTime)
		{
			FullRestSize = curFullRestSize;
			MinShortRestSize = curMinShortRestSize;
			MaxWorkTime = curMaxWorkTime;
			Execute();
		}
		#endregion

		#region -- Switch Virtual Functions ----------------------------------------

		#region -- [MetaClass POINT 4] ---------------------------------------------

		//--------------------------------------------------------------------------
		public new class MetaClass : TLogExplorer.MetaClass
		{
			internal static readonly MetaClass fInstance = new MetaClass();

			public static MetaClass Instance
			    { get { return fInstance; } }

			public override Type ActualType
			    { get { return typeof(TShortRestPossibilityFinder); } }

			public override object @new(TLogData aLogData)
			{
				return new TShortRestPossibilityFinder(aLogData);
			}
		}

		//--------------------------------------------------------------------------
		public override TLogExplorer.MetaClass GetMetaClass()
		{
			return MetaClass.fInstance;
		}
		#endregion -- end of [MetaClass POINT 4] ------------------------------------

		#endregion

		#region -- _Property Methods ---------------------------------------------------
		public int FullRestSize
		{
			get
			{
				return FFullRestSize;
			}
			set
			{
				 FFullRestSize = value;
			}
		}
		public bool IsPossible
		{
			get
			{
				return FIsPossible;
			}
		}
		public int MaxWorkTime
		{
			get
			{
				return FMaxWorkTime;
			}
			set
			{
				 FMaxWorkTime = value;
			}
		}
		public int MinShortRestSize
		{
			get
			{
				return FMinShortRestSize;
			}
			set
			{
				 FMinShortRestSize = value;
			}
		}
		public int NoShortRestZoneFinish
		{
			get
			{
				return FNoShortRestZoneFinish;
			}
			set
			{
				 FNoShortRestZoneFinish = value;
			}
		}
		public int NoShortRestZoneStart
		{
			get
			{
				return FNoShortRestZoneStart;
			}
			set
			{
				 FNoShortRestZoneStart = value;
			}
		}
		#endregion
	}
}
