using System;

namespace PrireTo.Audit
{
	/// <summary>
	/// Finds the first occurance of a minimum total rest period.  This searches
	/// from the current position and finds only total rest periods, that is,
	/// periods interrupted by neither working time or split sleeper time.
	/// </summary>
	internal class TNextTotalRestFinder : TNextMinRestFinder
	{
		public TNextTotalRestFinder(TLogData aLogData) : base(aLogData)
		{
		}

		#region -- Methods --------------------------------------------------------
		public override void Execute()
		{
			base.Execute();
			// This moves forward to the first non-rest segment, so Length covers the whole rest
			// run and not just the Size that stopped the search.
			FLogData.MoveOffRest(1);
			// If the rest began at 1000 and the first working segment starts at 1900, Length is
			// 900.
			Length = FLogData.Start - Start;
		
			// MoveOffRest stops in rest only at the open end of the log. Otherwise, step back so
			// the cursor rests on the last rest segment.
			switch (FLogData.DutyStatus)
			{
				case LogExplorer.CNT_SLEEP_OFF_DUTY_PORT :
				case LogExplorer.CNT_SLEEP_OFF_DUTY_SLEEPER :
				case LogExplorer.CNT_PS :
					break;
				
				default :
					FLogData.Prior();
					break;
			}
		}

		#endregion

		#region -- Switch Virtual Functions ----------------------------------------

		#region -- [MetaClass POINT 4] ---------------------------------------------

		//--------------------------------------------------------------------------
		public new class MetaClass : TNextMinRestFinder.MetaClass
		{
			internal static readonly MetaClass fInstance = new MetaClass();

			public static MetaClass Instance
			    { get { return fInstance; } }

			public override Type ActualType
			    { get { return typeof(TNextTotalRestFinder); } }

			public override object @new(TLogData aLogData)
			{
				return new TNextTotalRestFinder(aLogData);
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
