using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Eclipse.Logbook.Core.View.DutyGridView;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    /// <summary>
    /// Turns the timeline's time range and view size into pixel positions: time maps to columns
    /// along X, and stacked bands (timebar, duty grid, location, moment bar) lie along Y. Dimension
    /// values are read from Context resources and cached on first use.
    /// </summary>
    public class TimelineLayoutManager
    {
        private int width;
        /// <summary>
        /// Rows beyond the duty rows; written through the RowCount setter.
        /// </summary>
        public int extraRowCount;
        private TimeColumnConverter columnConverter;
        private DateTime start;
        private DateTime finish;
        private double minutesPerColumn;
        /// <summary>
        /// Measured text heights; 0.0 means not yet measured.
        /// </summary>
        private double _heightOfSmallText;
        private double _heightOfTinyText;
        private double _heightOfDefaultText;
        /// <summary>
        /// 0 means not yet read, so a resource that resolves to 0 is read again on every call.
        /// </summary>
        private int _columnWidth;
        private int _defaultTextSize;
        private int _smallTextSize;
        private int _tinyTextSize;
        private int _dutyLineHeight;
        /// <summary>
        /// -1 means not yet read, so these are cached even when the resource resolves to 0. No
        /// cache here is ever cleared, so later changes to Context do not reach them.
        /// </summary>
        private int _margin = -1;
        private int _largeMargin = -1;
        private int _timebarFullTickHeight = -1;
        private int _momentBarHeightInPixels = -1;
        private int _unSelectedMomentRadius = -1;
        private int _touchFlub = -1;
        private int _largeButtonCircleRadius = -1;
        private int _mediumButtonCircleRadius = -1;
        private int _editButtonCircleRadius = -1;
        private int _heightOfTimebarIcon = -1;
        private float density;

        public DateTime Start
        {
            get { return start; }
            set
            {
                start = value;

                // Null only during construction; the constructor then sets up the converter
                // itself.
                if (columnConverter != null)
                {
                    columnConverter.TimeStart = start;
                    // The full width depends on the span from Start to Finish, so the converter's
                    // column count is refreshed along with its start.
                    columnConverter.Columns = CalculateFullTimebarWidth();
                }
            }
        }

        public DateTime Finish
        {
            get { return finish; }
            set
            {
                finish = value;

                if (columnConverter != null)
                {
                    columnConverter.TimeFinish = finish;
                }
            }
        }

        public Context Context { get; set; }

        /// <summary>
        /// Gets or sets the number of rows that will be shown on the screen.
        /// </summary>
        public int RowCount
        {
            get { return DutyRowCount + extraRowCount; }
            // Setting stores only the extra rows, but reading adds DutyRowCount. With DutyRowCount
            // 4, setting RowCount to 1 reads back 5.
            set { extraRowCount = value; }
        }

        /// <summary>
        /// Gets or sets the total height of the view that will contain the timeline.  
        /// Set this when re-sizing happens, or if the device orientation changes.
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// Gets or sets the total width of the view that will contain the timeline.  
        /// Set this when any re-sizing happens, or if the device orientation changes.
        /// </summary>
        public int Width
        {
            get { return width; }
            set
            {
                width = value;

                if (columnConverter != null)
                {
                    columnConverter.Columns = CalculateFullTimebarWidth();
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of minutes that will be represented by each column in the grid.
        /// Even if lines are not drawn for them.
        /// Defaults to 1.0 minutes.
        /// </summary>
        public double MinutesPerColumn
        {
            get { return minutesPerColumn; }
            set
            {
                minutesPerColumn = value;

                if (columnConverter != null)
                {
                    columnConverter.Columns = CalculateFullTimebarWidth();
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of rows that compose the body of the duty grid.
        /// All the rows are visible at once, so this will be used
        /// to divide the available height of the view.
        /// </summary>
        public int DutyRowCount { get; set; }

        /// <summary>
        /// Gets the first row on the screen that can have text under cursor to the left of a given lines.
        /// </summary>
        public int MarkerRow { get; private set; }

        /// <summary>
        /// Gets the row that the timebar renders in.
        /// </summary>
        public int TimebarRow { get; private set; }

        /// <summary>
        /// Represents the values that may be used for the grid sections variable.
        /// </summary>
        public enum HorizontalSection
        {
            None,
            LeftSidebar,
            Client,
            RightSidebar,
        }

        /// <summary>
        /// Represents the values that may be used for the grid sections variable.
        /// </summary>
        public enum VerticalSection
        {
            None,
            Timebar,
            Grid,
            Location,
            Moment,
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimelineLayoutManager"/> class.
        /// </summary>
        /// <param name="start">
        /// The start.
        /// </param>
        /// <param name="finish">
        /// The finish.
        /// </param>
        public TimelineLayoutManager(DateTime start, DateTime finish, Context context)
        {
            // The setters skip the converter here because it is still null. It is built last,
            // after Context and MinutesPerColumn are set, because CalculateFullTimebarWidth reads
            // column_width through Context and divides by MinutesPerColumn.
            Start = start;
            Finish = finish;
            Context = context;

            Height = 100;
            Width = 100;

            MinutesPerColumn = 1.0;

            // Stores one extra row; with DutyRowCount 4, RowCount reads 5.
            RowCount = 1;
            DutyRowCount = 4;
            MarkerRow = 5;
            TimebarRow = 0;

            columnConverter = new TimeColumnConverter();
            columnConverter.TimeStart = start;
            columnConverter.TimeFinish = finish;
            columnConverter.Columns = CalculateFullTimebarWidth();
        }

        /// <summary>
        /// Returns the height of a relatively small text.  Not tied to any real content.
        /// </summary>
        /// <returns>
        /// The value of the height.
        /// </returns>
        public double GetHeightOfSmallText()
        {
            // Measuring allocates a Paint, so the result is kept. A measured height of 0 is
            // measured again on each call.
            if (_heightOfSmallText == 0.0)
            {
                _heightOfSmallText = GetHeightOfText(GetSmallTextSize());
            }

            return _heightOfSmallText;
        }

        /// <summary>
        /// Returns the height of relatively tiny, but legible text.  Not tied to any real content.
        /// </summary>
        /// <returns>
        /// The value of the height.
        /// </returns>
        public double GetHeightOfTinyText()
        {
            if (_heightOfTinyText == 0.0)
            {
                _heightOfTinyText = GetHeightOfText(GetTinyTextSize());
            }

            return _heightOfTinyText;
        }

        /// <summary>
        /// Returns the height of relatively default-sized text.  Not tied to any real content.
        /// </summary>
        /// <returns>
        /// The value of the height.
        /// </returns>
        public float GetHeightOfDefaultText()
        {
            if (_heightOfDefaultText == 0.0)
            {
                _heightOfDefaultText = GetHeightOfText(GetDefaultTextSize());
            }

            return (float)_heightOfDefaultText;
        }

        /// <summary>
        /// Returns the height of the text at a given size.  Not tied to any real content.
        /// </summary>
        /// <param name="textSize"></param>
        /// <returns>
        /// The value of the height.
        /// </returns>
        public double GetHeightOfText(int textSize)
        {
            Paint p = new Paint();
            p.AntiAlias = true;
            p.TextSize = textSize;

            Rect r = new Rect();
            // The sample mixes capitals, an ascender and descenders, so the bounds run from the
            // cap top to the lowest descender rather than covering one glyph.
            p.GetTextBounds("TjyWp", 0, "TjyWp".Length, r);
            var h = r.Height();

            // Paint and Rect wrap Java objects; disposing releases them now rather than at garbage
            // collection.
            p.Dispose();
            r.Dispose();

            return h;
        }

        /// <summary>
        /// Calculates the width in pixels of the timebar.
        /// </summary>
        /// <returns>
        /// A long integer representing an X column of pixels.
        /// </returns>
        public long CalculateFullTimebarWidth()
        {
            // Whole columns between Start and Finish, truncated toward zero, plus the sidebar
            // widths, times the column width. Example: a 24-hour span at 1.0 minutes per column
            // with a 2-pixel column gives 1440 * 2 = 2880 pixels. A MinutesPerColumn of 0 makes
            // the quotient infinite, and Convert.ToInt64 throws OverflowException. A Finish before
            // Start gives a negative width.
            long columns = (Convert.ToInt64(Math.Truncate(Finish.Subtract(Start).TotalMinutes / MinutesPerColumn))
                            + GetLeftSidebarSectionWidth() + GetRightSidebarSectionWidth()) * GetColumnWidth();

            return columns;
        }

        /// <summary>
        /// Converts from a column value back into a timestamp on the timebar.
        /// </summary>
        /// <param name="column">
        /// The column value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="DateTime"/> value corresponding to the given column.
        /// </returns>
        public DateTime ColumnToTimestamp(double column)
        {
            // Same result as ColumnToStartTime.
            return columnConverter.ColumnToStartTime(column);
        }

        /// <summary>
        /// Converts from a column value back into a timestamp on the timebar.
        /// </summary>
        /// <param name="column">
        /// The column value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="DateTime"/> value corresponding to the given column.
        /// </returns>
        public DateTime ColumnToStartTime(double column)
        {
            return columnConverter.ColumnToStartTime(column);
        }

        /// <summary>
        /// Converts from a column value back into a finish time on the timebar.
        /// </summary>
        /// <param name="column">
        /// The column value to convert.
        /// </param>
        /// <returns>
        /// A <see cref="DateTime"/> value corresponding to the given column.
        /// </returns>
        public DateTime ColumnToFinishTime(double column)
        {
            return columnConverter.ColumnToFinishTime(column);
        }

        /// <summary>
        /// Converts a given timestamp value to the corresponding pixel column.
        /// </summary>
        /// <param name="timestamp">
        /// The timestamp to convert.
        /// </param>
        /// <returns>
        /// The column on which that timestamp rests.
        /// </returns>
        public double TimestampToColumn(DateTime timestamp)
        {
            return columnConverter.ColumnFromStartTime(timestamp);
        }

        /// <summary>
        /// Converts a given timestamp value to the corresponding pixel column,
        /// shifted down by a given left edge.
        /// </summary>
        /// <param name="timestamp">
        /// The timestamp to convert.
        /// </param>
        /// <param name="leftEdge">
        /// An integer representing the left edge that the timestamp will
        /// be drawn with.
        /// </param>
        /// <returns>
        /// The column on which that timestamp rests.
        /// </returns>
        public double TimestampToColumn(DateTime timestamp, double leftEdge)
        {
            // Subtracts leftEdge from the absolute column; e.g. column 300 with leftEdge 120 gives
            // 180.
            return TimestampToColumn(timestamp) - leftEdge;
        }

        /// <summary>
        /// Converts a given START TIME to the corresponding pixel column.
        /// </summary>
        /// <param name="timestamp">
        /// The timestamp to convert.
        /// </param>
        /// <returns>
        /// The column on which that timestamp rests.
        /// </returns>
        public double StartTimeToColumn(DateTime timestamp)
        {
            return columnConverter.ColumnFromStartTime(timestamp);
        }

        /// <summary>
        /// Converts a given END TIME to the corresponding pixel column.
        /// </summary>
        /// <param name="timestamp">
        /// The timestamp to convert.
        /// </param>
        /// <returns>
        /// The column on which that timestamp rests.
        /// </returns>
        public double FinishTimeToColumn(DateTime timestamp)
        {
            return columnConverter.ColumnFromFinishTime(timestamp);
        }

        /// <summary>
        /// Returns the width in pixels of eahc column in the timebar.  
        /// As minutesPerColumn increases, more columns must fit within the same pixel space,
        /// making the zoom effect happen.
        /// </summary>
        /// <returns>
        /// An integer representing pixels.
        /// </returns>
        public int GetColumnWidth()
        {
            // Context must be set before the first call; the value is cached from then on.
            if (_columnWidth == 0)
            {
                _columnWidth = Context.Resources.GetDimensionPixelSize(Resource.Dimension.column_width);
            }

            return _columnWidth;
        }

        /// <summary>
        /// Returns the default text size for the timebar.
        /// </summary>
        /// <returns>
        /// An integer representing pixels.
        /// </returns>
        public int GetDefaultTextSize()
        {
            if (_defaultTextSize == 0)
            {
                _defaultTextSize = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_small_font);
            }

            return _defaultTextSize;
        }

        /// <summary>
        /// Returns the 'small' text size for the timebar.  May not actually be small.
        /// </summary>
        /// <returns>
        /// An integer representing pixels.
        /// </returns>
        public int GetSmallTextSize()
        {
            if (_smallTextSize == 0)
            {
                _smallTextSize = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_smaller_font);
            }

            return _smallTextSize;
        }

        /// <summary>
        /// Returns the 'tiny' text size for the timebar.  May not actually be tiny.
        /// </summary>
        /// <returns>
        /// An integer representing pixels.
        /// </returns>
        public int GetTinyTextSize()
        {
            if (_tinyTextSize == 0)
            {
                _tinyTextSize = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_tiny_font);
            }

            return _tinyTextSize;
        }

        /// <summary>
        /// Returns the height of each horizontal duty grid line on the duty grid.
        /// </summary>
        /// <returns>
        /// An integer representing pixels.
        /// </returns>
        public int GetDutyLineHeight()
        {
            if (_dutyLineHeight == 0)
            {
                _dutyLineHeight = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_duty_line_height);
            }

            return _dutyLineHeight;
        }

        public int GetMargin()
        {
            if (_margin == -1)
            {
                _margin = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_margin);
            }

            return _margin;
        }

        public int GetLargeMargin()
        {
            if (_largeMargin == -1)
            {
                _largeMargin = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_large_margin);
            }

            return _largeMargin;
        }

        public int GetTimebarFullTickHeight()
        {
            if (_timebarFullTickHeight == -1)
            {
                _timebarFullTickHeight = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_full_timebar_tick);
            }

            return _timebarFullTickHeight;
        }

        public int GetMomentBarHeightInPixels()
        {
            if (_momentBarHeightInPixels == -1)
            {
                _momentBarHeightInPixels = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_moment_bar_height_in_pixels);
            }

            return _momentBarHeightInPixels;
        }

        public int GetUnSelectedMomentRadius()
        {
            if (_unSelectedMomentRadius == -1)
            {
                _unSelectedMomentRadius = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_unselected_moment_radius);
            }

            return _unSelectedMomentRadius;
        }

        public int GetTouchFlub()
        {
            if (_touchFlub == -1)
            {
                _touchFlub = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_touch_flub);
            }

            return _touchFlub;
        }

        internal int GetLargeButtonCircleRadius()
        {
            if (_largeButtonCircleRadius == -1)
            {
                _largeButtonCircleRadius = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_large_button_circle_radius);
            }

            return _largeButtonCircleRadius;
        }

        internal int GetMediumButtonCircleRadius()
        {
            if (_mediumButtonCircleRadius == -1)
            {
                _mediumButtonCircleRadius = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_medium_button_circle_radius);
            }

            return _mediumButtonCircleRadius;
        }

        internal int GetEditButtonCircleRadius()
        {
            if (_editButtonCircleRadius == -1)
            {
                _editButtonCircleRadius = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_edit_button_circle_radius);
            }

            return _editButtonCircleRadius;
        }

        internal int GetHeightOfTimebarIcon()
        {
            if (_heightOfTimebarIcon == -1)
            {
                _heightOfTimebarIcon = Context.Resources.GetDimensionPixelSize(Resource.Dimension.log_graph_timebar_icon_height);
            }

            return _heightOfTimebarIcon;
        }

        public int GetButtonHeightInPixels()
        {
            return GetLargeButtonCircleRadius() * 2;
        }

        public VerticalSection YToSection(double y)
        {
            // Only the timebar and moment bands are tested, so a y in the location band reports
            // Grid. A y exactly on a boundary also falls into Grid.
            if (y < GetTimebarSectionHeight())
            {
                return VerticalSection.Timebar;
            }

            if (y > Height - GetMomentSectionHeight())
            {
                return VerticalSection.Moment;
            }

            return VerticalSection.Grid;
        }

        public HorizontalSection XToSection(double x)
        {
            // Both sidebar widths are 0, so only an x left of 0 or right of Width leaves the
            // Client section.
            if (x < GetLeftSidebarSectionWidth())
            {
                return HorizontalSection.LeftSidebar;
            }

            if (x > Width - GetRightSidebarSectionWidth())
            {
                return HorizontalSection.RightSidebar;
            }

            return HorizontalSection.Client;
        }

        public int GetTimebarSectionHeight()
        {
            // Two text rows, starting at GetTopOfTimelineFirstTextLine and
            // GetTopOfTimelineSecondTextLine, then the ticks, then one margin. Example: small text
            // 20 and margin 4 give rows of 28, so 56 + tick 10 + 4 = 70.
            return (int)(GetHeightOfTimelineRow() * 2) + GetTimebarFullTickHeight() + GetMargin();
        }

        public float GetTopOfTimelineFirstTextLine()
        {
            return 0;
        }

        public double GetHeightOfTimelineRow()
        {
            // Small text plus one margin above and one below.
            return GetHeightOfSmallText() + GetMargin() * 2;
        }

        public float GetTopOfTimelineSecondTextLine()
        {
            return (float)GetHeightOfTimelineRow();
        }

        public double GetTopOfTimelineTicks()
        {
            return GetHeightOfTimelineRow() * 2;
        }

        /// <summary>
        /// Duty rows are numbered from 1 because row 0 is the timebar row; these four match the
        /// DutyRowCount of 4 set by the constructor.
        /// </summary>
        public int OffDutyRow
        {
            get
            {
                return 1;
            }
        }

        public int SleeperRow
        {
            get
            {
                return 2;
            }
        }

        public int DrivingRow
        {
            get
            {
                return 3;
            }
        }

        public int OnDutyRow
        {
            get
            {
                return 4;
            }
        }

        /// <summary>
        /// Row n is centred at timebar height + n * rowHeight, and y maps to n within half a row
        /// either side. Example: timebar 70 and row height 40 put row 1 from 90 to 130, so y 100
        /// gives (100 - 70 + 20) / 40 = 1.25, truncated to 1. Returns -1 outside the grid band, on
        /// its edges, and in its top half row.
        /// </summary>
        public int YtoRow(double y)
        {
            if (y <= GetTimebarSectionHeight() || y >= Height - (GetMomentSectionHeight() + GetLocationSectionHeight()))
            {
                return -1;
            }

            double rowHeight = GetDutyGridHeight() / RowCount;
            y = y - GetTimebarSectionHeight() + rowHeight / 2;
            var toReturn = (int)Math.Truncate(y / rowHeight);

            if (toReturn <= 0)
            {
                toReturn = -1;
            }

            // if extra rows are added, we don't want them to be 'y' mapped to an event
            if (toReturn > DutyRowCount)
            {
                toReturn = DutyRowCount;
            }

            return toReturn;
        }

        public double GetDutyGridMinRowHeight()
        {
            // One duty line plus a large margin above and below.
            return GetDutyLineHeight() + GetLargeMargin() * 2;
        }

        public double GetDutyGridMinHeight()
        {
            return GetDutyGridMinRowHeight() * RowCount;
        }

        public double GetDutyGridHeight()
        {
            // What remains of the view after the timebar, location and moment sections; it shrinks
            // as the location section grows.
            return Height - GetTimebarSectionHeight() - GetLocationSectionHeight() - GetMomentSectionHeight();
        }

        public double GetLeftoverHeight()
        {
            // The height shared by the duty grid and the location section.
            return Height - GetTimebarSectionHeight() - GetMomentSectionHeight();
        }

        public double GetRowTop(int rowNumber)
        {
            // The band of row n starts half a row above its centre line, so row 1 starts half a
            // row below the timebar.
            int convertedRowNumber = rowNumber - 1;
            double rowHeight = GetDutyGridHeight() / RowCount;

            return convertedRowNumber * rowHeight + GetTimebarSectionHeight() + rowHeight / 2;
        }

        public float GetRowCenter(int rowNumber)
        {
            // Centre = timebar height + n * rowHeight, the same line that YtoRow maps back to n.
            double rowHeight = GetDutyGridHeight() / RowCount;

            return (float)(GetRowTop(rowNumber) + rowHeight / 2);
        }

        public bool IsLocationSectionVisible
        {
            get
            {
                // Compared with a tolerance because the height is a double.
                return Math.Abs(GetLocationSectionHeight()) > 0.001;
            }
        }

        public double GetMinLocationSectionHeight()
        {
            // A fixed pixel count; unlike the resource dimensions it does not scale with density.
            return 200;
        }

        public float GetMultipurposeButtonAreaHeight()
        {
            // One large button's diameter plus one margin.
            return GetButtonHeightInPixels() + GetMargin();
        }

        /// <summary>
        /// Returns the height of the location section.
        /// </summary>
        /// <returns>
        /// An integer representing pixels.
        /// </returns>
        public double GetLocationSectionHeight()
        {
            // If the grid at its minimum height plus 200 still fits, the location section takes
            // all the rest, which leaves the grid at exactly its minimum. Example: Height 1000
            // with timebar 70 and moment 60 leaves 870; a minimum grid of 150 gives location 720
            // and grid 150. Otherwise the location section shrinks to the button area, and the
            // grid gets what is left, which may be under its minimum.
            if ((GetDutyGridMinHeight() + GetMinLocationSectionHeight()) < GetLeftoverHeight())
            {
                return GetLeftoverHeight() - GetDutyGridMinHeight();
            }
            else
            {
                return this.GetMultipurposeButtonAreaHeight();
            }
        }

        public double GetLocationSectionTop()
        {
            // Based on the bar height without its margins and on the 200 minimum, not on
            // GetLocationSectionHeight.
            return Height - GetMomentBarHeight() - GetMinLocationSectionHeight();
        }

        /// <summary>
        /// Returns the height of the section at the bottom of the screen that contains
        /// the moment editing bar.
        /// </summary>
        /// <returns>
        /// An integer representing pixels.
        /// </returns>
        public int GetMomentSectionHeight()
        {
            // The bar with one margin above and one below, at the bottom of the view. Example:
            // Height 1000, bar 48 and margin 4 start the section at 944, with the bar from 948
            // (GetMomentBarTop) to 996 (GetMomentBarBottom).
            return GetMargin() + GetMomentBarHeight() + GetMargin();
        }

        public int GetMomentBarHeight()
        {
            return GetMomentBarHeightInPixels();
        }

        public int GetMomentBarCenter()
        {
            // An offset from the bar's top, not a view Y; integer division drops the half pixel on
            // odd heights.
            return GetMomentBarHeight() / 2;
        }

        internal int GetMomentBarTop()
        {
            return Height - (GetMomentBarHeight() + GetMargin());
        }

        internal int GetMomentBarBottom()
        {
            return Height - GetMargin();
        }

        internal int GetMomentBarLargeCircleRadius()
        {
            // Leaves two margins between the circle and the bar's top and bottom edges; e.g. bar
            // 48 and margin 4 give 24 - 8 = 16.
            return GetMomentBarHeight() / 2 - GetMargin() * 2;
        }

        #region - Calc Helper Methods -

        #region Width Calcualtion Helper Methods
        /// <summary>
        /// Returns the width of the row headers on the left side of the view.
        /// </summary>
        /// <returns></returns>
        private int GetLeftSidebarSectionWidth()
        {
            return 0;
        }

        /// <summary>
        /// Returns the width of the removable 'client area' in the middle of the view.
        /// </summary>
        /// <returns></returns>
        private int GetRightSidebarSectionWidth()
        {
            return 0;
        }
        #endregion
        #endregion

        #region - Android Utility -
        internal float Density
        {
            get
            {
                // Read from the system display metrics rather than from Context, then cached; 0
                // means not yet read.
                if (density == 0)
                {
                    DisplayMetrics metrics = Android.Content.Res.Resources.System.DisplayMetrics;

                    density = metrics.Density;
                }
                return density;
            }
        }

        internal int ScaleToDpi(int x)
        {
            // Adding 0.5 before the cast rounds non-negative results to the nearest pixel: 7 at
            // density 1.5 gives 10.5 + 0.5 = 11. Negative results truncate toward zero instead.
            return (int)(x * Density + 0.5f);
        }
        #endregion
    }
}
