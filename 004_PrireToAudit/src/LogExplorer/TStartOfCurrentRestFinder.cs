/*
 * Moves the log cursor back to the earliest segment of the rest run it sits in. The cursor is left
 * untouched when the current segment is not a rest status.
 */
using System;

namespace PrireTo.Audit
{
	internal class TStartOfCurrentRestFinder : TOffRestFinder
	{
		public TStartOfCurrentRestFinder(TLogData aLogData) : base(aLogData)
		{
		}
	
		#region -- Methods --------------------------------------------------------
		public override void Execute()
		{
			bool restMove = false;
			int segmentOfNonRestStart = FLogData.Start;
			// Forces backward travel, so the inherited Step calls Prior.
			Direction = -1;
		
			while (! restMove && (FLogData.DutyStatus == LogExplorer.CNT_SLEEP_OFF_DUTY_PORT || FLogData.DutyStatus == LogExplorer.CNT_SLEEP_OFF_DUTY_SLEEPER  || FLogData.DutyStatus == LogExplorer.CNT_PS))
			{
				// The walk stops at the segment open to int.MinValue, the beginning of the log.
				if (FLogData.Start == int.MinValue) 
				{
					restMove = true;
				}

				if (! restMove)
				{
					Step();
				}
			}
		
			// After stepping back onto the non-rest segment before the run, one Next returns to
			// the run's first segment; if nothing moved, the cursor is already there.
			if (FLogData.Start != segmentOfNonRestStart)
			{
				FLogData.Next();
			}
		}

		#endregion

		#region -- Switch Virtual Functions ----------------------------------------

		#region -- [MetaClass POINT 4] ---------------------------------------------

		//--------------------------------------------------------------------------
		public new class MetaClass : TOffRestFinder.MetaClass
		{
			internal static readonly MetaClass fInstance = new MetaClass();

			public static MetaClass Instance
			    { get { return fInstance; } }

			public override Type ActualType
			    { get { return typeof(TStartOfCurrentRestFinder); } }

			public override object @new(TLogData aLogData)
			{
				return new TStartOfCurrentRestFinder(aLogData);
			}
		}

		//--------------------------------------------------------------------------
		public override TLogExplorer.MetaClass GetMetaClass()
		{
			return MetaClass.fInstance;
		}
		#endregion -- end of [MetaClass POINT 4] ------------------------------------

		#endregion
	}
}
