using System;
using Eclipse.Logbook.Types.Utility;
namespace Eclipse.Logbook.Core.View.DutyGridView
{
	/// <summary>
	/// Maps between times in TimeStart–TimeFinish and Columns equal-width columns. Column times are
	/// passed through TimeTruncator.Trunc with TimeBlockSize, which defaults to one tick, and a
	/// finish time gets one extra block when that call changes it. Example: 24 hours over 96
	/// columns gives column 5 the span 01:15–01:30. Columns must be nonzero for the column-to-time
	/// methods.
	/// </summary>
	public class TimeColumnConverter
	{
		public TimeColumnConverter ()
		{
			TimeBlockSize = new TimeSpan (1);
		}

		public DateTime TimeStart {get; set;}
		public DateTime TimeFinish {get; set;}

		public long Columns {get;set;}

		public DateTime ColumnToStartTime(double column)
		{
			return ColumnToStartTime ((int)Math.Round (column));
		}

		public DateTime ColumnToFinishTime(double column)
		{
			return ColumnToFinishTime ((int)Math.Round (column));
		}

		public DateTime ColumnToStartTime(long column)
		{
			long totalTimeInTicks = TimeFinish.Subtract (TimeStart).Ticks;
			DateTime result = TimeStart.AddTicks (totalTimeInTicks * column / Columns);
			return TimeTruncator.Trunc (result, TimeBlockSize);
		}

		public DateTime ColumnToFinishTime(long column)
		{
			long totalTimeInTicks = TimeFinish.Subtract (TimeStart).Ticks;
			DateTime result = TimeStart.AddTicks (totalTimeInTicks * (column+1) / Columns);
			var truncated = TimeTruncator.Trunc (result, TimeBlockSize);
			if (result != truncated) {
				return truncated.Add (TimeBlockSize);
			} else {
				return result;
			}
		}

		public long ColumnFromStartTime(DateTime dateTime)
		{
			// Works in whole milliseconds and returns column 0 for a zero-length range.
			long rangeInMs = (TimeFinish.Ticks / TimeSpan.TicksPerMillisecond) - (TimeStart.Ticks / TimeSpan.TicksPerMillisecond);
			// In the unlikely case we're given a range of 0, we would have an out of bounds result.
			if (rangeInMs == 0)
			{
				// return the first column in this range.
				return 0;
			}
			var notFloored = ((dateTime.Ticks / TimeSpan.TicksPerMillisecond) - (TimeStart.Ticks / TimeSpan.TicksPerMillisecond)) * Columns / rangeInMs;
			if (notFloored > Int64.MaxValue)
			{
				System.Diagnostics.Debug.WriteLine ($"Range selected starting {TimeStart.ToLongDateString()} is too long - the number of columns requested is larger then long.MaxValue");
				return Int64.MaxValue;
			}
			return Convert.ToInt64 (notFloored);
		}

		public long ColumnFromFinishTime(DateTime dateTime)
		{
			long rangeInTicks = TimeFinish.Ticks - TimeStart.Ticks;
			// Subtracting one tick puts a time on a boundary in the column that ends there: with
			// the 96-column day, 01:30 gives 5.99…, which floors to column 5.
			return Convert.ToInt64 ((((dateTime.Ticks - TimeStart.Ticks - 1)) * Columns) / rangeInTicks);
		}

		/// <summary>
		/// Gets or sets the time block size in the UI.
		/// </summary>
		/// <value>The size of the time block.</value>
		public TimeSpan TimeBlockSize {get;set;}
	}
}
