/*
 * Walks a shared TLogData cursor segment by segment until an unbroken run of the three rest
 * statuses adds up to at least Size. Subclasses choose the direction of travel through Step, and
 * they capture Start through FirstRestSegmentFound and AfterRestFound. Execute(int) sets Size and
 * then runs Execute, after which Length holds the total the run reached.
 */
using System;

namespace PrireTo.Audit
{
	/// <summary>
	/// Abstract class for finding minimum rest periods.
	/// </summary>
	internal abstract class TMinRestFinder : TLogExplorer
	{
		protected internal TMinRestFinder(TLogData aLogData) : base(aLogData)
		{
		}
	
		#region -- Declarations ---------------------------------------------------

		/// <summary>
		/// This is the required run length; with Size 0 the loop never runs, so no Step is made.
		/// </summary>
		protected int FSize = 0;
		protected int FLength = 0;
		protected int FStart = 0;
		#endregion

		#region -- Methods --------------------------------------------------------
		protected abstract void AfterRestFound();

		protected abstract void FirstRestSegmentFound();

		protected abstract void Step();

		//--------------------------------------------------------------------------
		/// <summary>
		///  Search for contiguous duty-free segments until the certain length is found.
		///  Use the Size property to specify the necessary length.
		/// </summary>
		public override void Execute()
		{
			int restLength = 0;
			
			// The loop also stops once the current segment touches an open end of the log (Start
			// at int.MaxValue or Finish at int.MinValue), so Length may end below Size.
			while (restLength < Size && FLogData.Start < int.MaxValue && FLogData.Finish > int.MinValue)
			{
				// Step runs before the status check, so the segment that is current on entry is
				// never counted.
				Step();
				switch (FLogData.DutyStatus)
				{
					case LogExplorer.CNT_SLEEP_OFF_DUTY_PORT :
					case LogExplorer.CNT_SLEEP_OFF_DUTY_SLEEPER :
					case LogExplorer.CNT_PS :
						// This fires only on the segment that opens a new run, since any non-rest
						// status resets the counter to 0.
						if (restLength == 0)
						{
							FirstRestSegmentFound();
						}
					
						// Example: segments of 3, 2 and 4 with Size 8 give totals of 3, 5 and 9;
						// the loop ends at 9, which becomes Length.
						restLength += FLogData.Length;
						break;
					
					default :
						restLength = 0;
						break;
				}
			}
		
			AfterRestFound();
			FLength = restLength;
		}

		//--------------------------------------------------------------------------
		public virtual void Execute(int curSize)
		{
			Size = curSize;
			Execute();
		}
		#endregion

		#region -- _Property Methods ---------------------------------------------------
		public int Size
		{
			get
			{
				return FSize;
			}
			set
			{
				 FSize = value;
			}
		}
		public int Length
		{ 
			get
			{ 
				return FLength;
			}
			set
			{ 
				FLength = value;
			}
		}
		public int Start
		{ 
			get
			{ 
				return FStart;
			}
			set
			{ 
				FStart = value;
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
			    { get { return typeof(TMinRestFinder); } }

			public override object @new(TLogData aLogData)
			{
				// Throws because the class is abstract; only subclass metaclasses build instances.
				throw (new Exception("abstract method"));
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
