/*
 * Draws one local day of duty statuses as horizontal strokes over a four-row grid. The day's local
 * bounds are converted to UTC through Timezone, and the segments in that range come from the
 * DutyGridController's current grid. Each segment is clipped to the day and scaled by minutes per
 * pixel. Setting Timezone or DayStart redraws the view; until both are set, only the grid lines
 * appear.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Eclipse.Logbook.Application.View.DutyGridView;
using Eclipse.Logbook.Types;
using OpenNETCF.IoC;

namespace Eclipse.Logbook.Views.UiControls
{
    /// <summary>
    /// The duty graph of one log day: four rows (off duty, sleeper, driving, on duty) across 24 hours.
    /// </summary>
    public class DailyGrid : View
    {
        private string timezone;
        private DateTime dayStart;

        public DailyGrid(Context context)
            : base(context)
        {
        }

        public DailyGrid(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public string Timezone
        {
            get { return timezone; }
            set { timezone = value; Invalidate(); }
        }

        public DateTime DayStart
        {
            get { return dayStart; }
            set { dayStart = value; Invalidate(); }
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Height defaults to 120 density-independent pixels unless the parent's spec fixes or
            // limits it.
            SetMeasuredDimension(ResolveSize(SuggestedMinimumWidth, widthMeasureSpec), ResolveSize((int)(120 * Resources.DisplayMetrics.Density), heightMeasureSpec));
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            var paint = new Paint { AntiAlias = true, Color = Color.DarkGray };
            float rowHeight = Height / 4f;
            // Five lines, the top and bottom edges included, bound the four rows.
            for (int row = 0; row <= 4; row++)
                canvas.DrawLine(0, row * rowHeight, Width, row * rowHeight, paint);
            if (string.IsNullOrEmpty(timezone) || dayStart == DateTime.MinValue)
                return;

            var grid = RootWorkItem.Services.Get<DutyGridController>();
            var startUtc = CurrentTime.LocalToUtc(dayStart.Date, timezone);
            var finishUtc = CurrentTime.LocalToUtc(dayStart.Date.AddDays(1), timezone);
            // Minutes per pixel over the UTC length of the day: 1440 minutes on 720 pixels gives
            // 2, so a segment starting 360 minutes into the day begins at x 180. Width is floored
            // at 1 so there is no division by zero before layout.
            double minutesPerPixel = (finishUtc - startUtc).TotalMinutes / Math.Max(1, Width);
            paint.StrokeWidth = 3 * Resources.DisplayMetrics.Density;
            paint.Color = Color.Black;
            foreach (var segment in grid.CurrentGrid.GetSegmentsWithinRange(startUtc, finishUtc))
            {
                if (segment.DutyStatus < 1 || segment.DutyStatus > 4)
                    continue;
                var from = segment.Start < startUtc ? startUtc : segment.Start;
                var to = segment.Finish > finishUtc ? finishUtc : segment.Finish;
                // Status 1 to 4 maps to the middle of rows 0 to 3; with 30-pixel rows, status 3
                // lies at y 75.
                float y = (segment.DutyStatus - 0.5f) * rowHeight;
                canvas.DrawLine((float)((from - startUtc).TotalMinutes / minutesPerPixel), y, (float)((to - startUtc).TotalMinutes / minutesPerPixel), y, paint);
            }
        }
    }
}
