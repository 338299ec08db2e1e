/*
 * A duty status over a time interval. The one-time constructor makes a zero-length, visible
 * segment with Finish equal to Start, and Duration is negative if Finish is set earlier than
 * Start.
 */
using System;
namespace Eclipse.Logbook.Core.View.DutyGridView
{
	public class DutySegment
	{
		public DutySegment (int dutyStatus, DateTime start)
		{
			DutyStatus = dutyStatus;
			Start = start;
			Finish = start;
			IsVisible = true;
		}

		public DutySegment (int dutyStatus, DateTime start, DateTime finish) : this(dutyStatus, start)
		{
			Finish = finish;
		}
	
		public int DutyStatus { get; set; }
		public DateTime Finish { get; set; }
		public DateTime Start { get; set; }

		public TimeSpan Duration
		{
			get{ return Finish.Subtract (Start);}
		}

		public bool IsSelected {get; set;}
		public bool IsVisible {get; set;}
	}
}
