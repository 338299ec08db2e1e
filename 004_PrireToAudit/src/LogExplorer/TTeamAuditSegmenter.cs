/*
 * Extends TTimeSegmenter with two driver duty timelines that take part in segmentation. Each
 * timeline's duty status is cached every time data is published. DutyStatus1 and DutyStatus2
 * therefore show the values from the latest PublishData, not live reads.
 */
using System;

namespace PrireTo.Audit
{
	/// <summary>
	/// A TTimeSegmenter with two additional duty timelines, one for each driver's
	/// actions.  Use with TLogData.Segmenter
	/// </summary>
	internal class TTeamAuditSegmenter : TTimeSegmenter
	{
		public TTeamAuditSegmenter()
		{
		        // Both timelines are created and passed to AddTimeline here, so they exist before
		        // any segment is published.
		        FDriverDuty1 = new TDutyTimeline(); FDriverDuty2 = new TDutyTimeline(); AddTimeline(FDriverDuty1, true); AddTimeline(FDriverDuty2, true);
		}
		protected TDutyTimeline FDriverDuty1= null;
		protected TDutyTimeline FDriverDuty2= null;
		protected int FDutyStatus1= 0;
		protected int FDutyStatus2= 0;

		protected override void PublishData()
		{
			base.PublishData();
			// These are read after base.PublishData, so the cached values match the state that
			// call leaves the timelines in.
			FDutyStatus1 = FDriverDuty1.DutyStatus;
			FDutyStatus2 = FDriverDuty2.DutyStatus;
		}

		#region -- Property Methods -----------------------------------------------
		public TDutyTimeline DriverTimeline1
		{
			get 
			{
				return FDriverDuty1;
			}
			// Replacing a timeline swaps only the field that PublishData reads; AddTimeline is not
			// called for the new timeline here.
			set 
			{
				 FDriverDuty1 = value;
			}
		}
		public TDutyTimeline DriverTimeline2
		{
			get 
			{
				return FDriverDuty2;
			}
			set 
			{
				 FDriverDuty2 = value;
			}
		}
		public int DutyStatus1
		{
			get 
			{
				return FDutyStatus1;
			}
		}
		public int DutyStatus2
		{ 
			get
			{ 
				return FDutyStatus2;
			}
		}
		#endregion
	
		#region -- Switch Virtual Functions ----------------------------------------

		#region -- [MetaClass POINT 4] ---------------------------------------------

		//--------------------------------------------------------------------------
		public new class MetaClass : TTimeSegmenter.MetaClass
		{
			internal static readonly MetaClass fInstance = new MetaClass();

			public static MetaClass Instance
			    { get { return fInstance; } }

			public override Type ActualType
			    { get { return typeof(TTeamAuditSegmenter); } }

			public override object @new()
			{
				// This is a parameterless factory, unlike the TLogData-based metaclasses.
				return new TTeamAuditSegmenter();
			}
		}

		//--------------------------------------------------------------------------
		public override TTimeSegmenter.MetaClass GetMetaClass()
		{
			return MetaClass.fInstance;
		}
		#endregion -- end of [MetaClass POINT 4] ------------------------------------

		#endregion
	}
}
