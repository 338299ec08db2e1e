/*
 * Moves the log cursor past segments with the three rest statuses, in the direction held by
 * Direction. It stops on a non-rest segment or at the open end of the log on that side.
 * Execute(int) sets Direction and then runs Execute.
 */
using System;
using System.Diagnostics;

namespace PrireTo.Audit
{
	internal class TOffRestFinder : TLogExplorer
	{
		/// <summary>
		/// Zero or any positive value means forward; -1 or below means backward.
		/// </summary>
		protected int FDirection= 0;

		public TOffRestFinder(TLogData aLogData) : base(aLogData)
		{
		}
	
		#region -- Methods --------------------------------------------------------
		protected virtual void Step()
		{
			if (FDirection > -1) 
			{
				FLogData.Next();
			} 
			else 
			{
				FLogData.Prior();
			}
		}

		//--------------------------------------------------------------------------
		/// <summary>
		///  Find the first duty status segment which is not an off duty or sleeper
		///  status in the search direction indicated.  Use the search direction to
		///  set the value of the Direction property before calling this method.  
		/// </summary>
		public override void Execute()
		{
			bool offRestFound = false;
			TOffRestFinder aThis = this;
		
            // If the cursor already sits on a non-rest segment, the loop never runs and nothing
            // moves.
            while (! offRestFound && (FLogData.DutyStatus == LogExplorer.CNT_SLEEP_OFF_DUTY_PORT || FLogData.DutyStatus == LogExplorer.CNT_SLEEP_OFF_DUTY_SLEEPER || FLogData.DutyStatus == LogExplorer.CNT_PS))
            {
				// A forward search ends on a segment open at int.MaxValue and a backward search on
				// one open at int.MinValue; the cursor stays on that rest segment, so the final
				// segment can still have a rest status.
				if (aThis.Direction > -1 && FLogData.Finish == int.MaxValue) 
				{
					offRestFound = true;
				}
			
				if (aThis.Direction < 0 && FLogData.Start == int.MinValue) 
				{
					offRestFound = true;
				}
			
				if (! offRestFound)
				{
					Step();
				}
			}
		}

		//--------------------------------------------------------------------------
		public void Execute(int searchDirection)
		{
			Direction = searchDirection;
			Execute();
		}
		#endregion

		#region -- _Property Methods ---------------------------------------------------
		public int Direction
		{
			get
			{
				return FDirection;
			}
			set
			{
				 FDirection = value;
			}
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
			    { get { return typeof(TOffRestFinder); } }

			public override object @new(TLogData aLogData)
			{
				// The new finder starts with Direction 0, which searches forward.
				return new TOffRestFinder(aLogData);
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
