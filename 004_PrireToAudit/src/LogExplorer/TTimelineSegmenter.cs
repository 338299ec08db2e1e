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
	internal class TTimelineSegmenter
	{
		/// <summary>
		/// Segments follow a single timeline, so every change point of that timeline is a boundary.
		/// </summary>
		public TTimelineSegmenter(TTimeline curTimeline)
		{
		        FTimeline = curTimeline;
		}
		protected int FFinish = 0;
		protected int FStart = 0;
		protected TTimeline FTimeline= null;

		#region -- Methods --------------------------------------------------------
		protected int GetSegmentLength()
		{
			TTimelineSegmenter Self = this;
			return __Global.EsTimestampDiff(Self.Start, Self.Finish);
		}
	
		protected  void PublishData()
		{
			// Next moves the timeline ahead to find Finish, so this moves it back to the segment
			// start before its value is read.
			FTimeline.MoveOnOrBefore(FStart);
		}
	
		protected  void SetJumpTo(int value)
		{
			int Temp;
			TTimelineSegmenter Self = this;
			if (value < int.MaxValue) 
			{
				// With changes at 480 and 600, jumping to 500 gives the segment from 480 to 600.
				FStart = value + 1;
				Prior();
				Temp = FStart;
				FFinish = value;
				Next();
				FStart = Temp;
			} 
			else 
			{
				FStart = int.MaxValue;
				FFinish = int.MaxValue;
			}
		
			Self.PublishData();
		}

		//--------------------------------------------------------------------------
		public virtual  void Prior()
		{
			TTimelineSegmenter Self = this;
			if (Self.Start == int.MinValue) 
			{
				FFinish = int.MinValue;
			} 
			else 
			{
				FFinish = Self.Start;
				// Start is above int.MinValue in this branch, so Start - 1 cannot wrap.
				FTimeline.MoveOnOrBefore(Self.Start - 1);
				FStart = FTimeline.Timestamp;
			}
		
			Self.PublishData();
		}

		//--------------------------------------------------------------------------
		public virtual  void Next()
		{  
			TTimelineSegmenter Self = this;
			FStart = Self.Finish;
		
			// At the open end, Finish stays at int.MaxValue and Start equals it, which marks the
			// last segment as passed.
			if (FFinish < int.MaxValue) 
			{
				FTimeline.MoveOnOrAfter(Self.Finish + 1);
				FFinish = FTimeline.Timestamp;
			}
		    
			Self.PublishData();
		}

		//--------------------------------------------------------------------------
		public virtual TTimelineSegmenter.MetaClass GetMetaClass()
		{
			return MetaClass.fInstance;
		}
		#endregion

		#region -- Property Methods -----------------------------------------------
		public TTimeline Timeline
		{
			get 
			{
				return FTimeline;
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
				TTimelineSegmenter Self = this;
				Self.SetJumpTo(value);
			}
		}

		public int Length
		{
			get
			{
				TTimelineSegmenter Self = this;
				return Self.GetSegmentLength();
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
	
		#region -- Switch Virtual Functions ----------------------------------------
		public class MetaClass 
		{
			internal static readonly MetaClass fInstance = new MetaClass();
		
			public static MetaClass Instance
	        	{ get { return fInstance; } }
	        
			public virtual Type ActualType
	        	{ get { return typeof(TTimelineSegmenter); } }

			public virtual object @new(TTimeline curTimeline)
			{
				return new TTimelineSegmenter(curTimeline);
			}
		}
		#endregion
	}
}
