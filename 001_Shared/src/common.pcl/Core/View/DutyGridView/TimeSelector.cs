/*
 * Turns a touched grid column into a selected start time, and switches to finer steps when the
 * touch stays on one time long enough. Two `TimeColumnConverter` instances are used. The standard
 * one backs `TimeStart`, `TimeFinish`, `Columns` and `StandardStep`. The fine one is configured
 * only when fine mode begins: it spans one `StandardStep` either side of the selected time over a
 * column window centred on the touched column. Callers call `BeginTracking` at the start of a
 * gesture, then `TouchColumn` for each move; touching outside the fine window drops back to
 * standard mode.
 */
using System;

namespace Eclipse.Logbook.Core.View.DutyGridView
{
  /// <summary>
  /// This is a utility class who's job it is to keep track
  /// of which column is selected.  It is subtle because
  /// there is a 'fine-mode' for making granular selections,
  /// this instance is all about keeping track of the user's
  /// intent to perform fine-mode.
  /// </summary>
  public class TimeSelector
  {
    TimeColumnConverter standardTimes = new TimeColumnConverter();
    TimeColumnConverter fineTimes = new TimeColumnConverter();
    /// <summary>
    /// `DateTime.MinValue` means no touch has been seen since `BeginTracking`; the first touch
    /// seeds it.
    /// </summary>
    DateTime lastChangeOccurredAt;

    /// <summary>
    /// Defaults are 5-minute standard columns, 1-minute fine steps, a 2-second hover and no
    /// magnification.
    /// </summary>
    public TimeSelector()
    {
      StandardStep = new TimeSpan(0, 5, 0);
      FineStep = new TimeSpan(0, 1, 0);
      FineModeHoverTime = new TimeSpan(0, 0, 2);
      MagnifyFactor = 1;
    }

    public DateTime TimeStart { get{ return standardTimes.TimeStart; } set { standardTimes.TimeStart = value; } }
    public DateTime TimeFinish { get { return standardTimes.TimeFinish; } set { standardTimes.TimeFinish = value; } }

    public TimeSpan FineModeHoverTime { get; set; }
    public DateTime SelectedTime { get; private set; }
    public TimeSpan StandardStep { get { return standardTimes.TimeBlockSize; } set { standardTimes.TimeBlockSize = value; } }
    public TimeSpan FineStep { get { return fineTimes.TimeBlockSize; } set { fineTimes.TimeBlockSize = value; } }

    public bool FineMode { get; set; }
    public int FineModeStart { get; private set; }
    public int FineModeFinish { get; private set; }

    /// <summary>
    /// `SelectedTime` is kept. A first touch on the previously selected time counts as unchanged,
    /// with the hover clock starting at that touch.
    /// </summary>
    public void BeginTracking()
    {
      lastChangeOccurredAt = DateTime.MinValue;
      FineMode = false;
    }

    public long Columns
    {
      get
      {
        return standardTimes.Columns;
      }
      set
      {
        standardTimes.Columns = value;
      }
    }

    public int MagnifyFactor { get; set; }
    public void TouchColumn(int column)
    {
      TouchColumn(column, DateTime.UtcNow);
    }

    public void TouchColumn(int column, DateTime now)
    {
      if(lastChangeOccurredAt == DateTime.MinValue)
      {
        lastChangeOccurredAt = now;
      }

      // The bounds are inclusive. A touch outside the window leaves fine mode first, so this same
      // touch is mapped by the standard converter.
      if (FineMode == true)
      {
        if (column < FineModeStart || column > FineModeFinish)
        {
          FineMode = false;
        }
      }
      DateTime buffer;
      if (FineMode == true)
      {
        // The fine converter numbers its columns from `FineModeStart`, so the offset into the
        // window is passed.
        buffer = fineTimes.ColumnToStartTime(column - FineModeStart);
      }
      else
      {
        buffer = standardTimes.ColumnToStartTime(column);
      }
      // Any change of time restarts the hover clock. Fine mode is entered only after the time has
      // stayed the same for at least `FineModeHoverTime`.
      if(buffer != SelectedTime)
      {
        SelectedTime = buffer;
        lastChangeOccurredAt = now;
      }
      else
      {
        if (FineMode == false)
        {
          if (now.Subtract(lastChangeOccurredAt) >= FineModeHoverTime)
          {
            // Get into fine mode!
            FineMode = true;
            // Example: 5-minute `StandardStep`, 1-minute `FineStep` and `MagnifyFactor` 1 give
            // 3,000,000,000 / 600,000,000 = 5. A touch at column 40 then opens a window from 35 to
            // 45, with 10 fine columns spanning 5 minutes either side of the selected time. With
            // `MagnifyFactor` 2 the window is 30 to 50: 20 columns over the same 10 minutes.
            int factor = Convert.ToInt32(StandardStep.Ticks  * MagnifyFactor/ FineStep.Ticks);
            FineModeStart = column - factor;
            FineModeFinish = column + factor;
            fineTimes.TimeStart = buffer.Subtract(StandardStep);
            fineTimes.TimeFinish = buffer.Add(StandardStep);
            fineTimes.Columns = FineModeFinish - FineModeStart;
          }
        }
      }
    }
  }
}
