/*
 * Forward variant of the rest search: Step advances the log cursor, and Start is taken from the
 * first segment of the run that finally satisfies Size.
 */
using System;

namespace PrireTo.Audit
{
	/// <summary>
	/// Find the first segment of duty-free time.  This search begins at the current
	/// position and works forward.
	/// </summary>
	internal class TNextMinRestFinder : TMinRestFinder
	{
		public TNextMinRestFinder(TLogData aLogData) : base(aLogData)
		{
		}
		/// <summary>
		/// Nothing is needed here, because Start was already fixed at the run's first segment.
		/// </summary>
		protected override void AfterRestFound()
		{
		}

		protected override void FirstRestSegmentFound()
		{
			// This runs each time a new run begins after a break, so the start of a shorter
			// earlier run is overwritten.
			FStart = FLogData.Start;
		}

		protected override void Step()
		{
			FLogData.Next();
		}

		#region -- Switch Virtual Functions ----------------------------------------

		#region -- [MetaClass POINT 4] ---------------------------------------------

		//--------------------------------------------------------------------------
		public new class MetaClass : TMinRestFinder.MetaClass
		{
			internal static readonly MetaClass fInstance = new MetaClass();

			public static MetaClass Instance
			    { get { return fInstance; } }

			public override Type ActualType
			    { get { return typeof(TNextMinRestFinder); } }

			public override object @new(TLogData aLogData)
			{
				return new TNextMinRestFinder(aLogData);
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
