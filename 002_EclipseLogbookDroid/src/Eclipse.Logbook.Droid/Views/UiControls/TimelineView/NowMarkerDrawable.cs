/*
 * Draws the current-time marker: a 2-pixel vertical line at the column for Now, running from the
 * bottom of the timebar section to the bottom of the layout. The caller sets Now and LeftEdge
 * before each draw. Draw converts them to a column and moves the stored box so its right edge sits
 * on that column.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Eclipse.Logbook.Core.View.DutyGridView;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    public class NowMarkerDrawable : Drawable
    {
        public DateTime Now { get; set; }
        public double LeftEdge { get; set; }
        public TimelineLayoutManager LayoutManager { get; set; }
        public TimelineStyle Style { get; set; }
        private Paint BoxPaint;
        private Paint LinePaint;
        private Paint TextPaint;
        private String Text;
        private Rect BoxBounds;
        private Rect TextBounds;

        public NowMarkerDrawable(TimelineLayoutManager layoutManager, TimelineStyle style)
        {
            LayoutManager = layoutManager;
            Style = style;

            BoxPaint = new Paint();
            BoxPaint.SetStyle(Paint.Style.FillAndStroke);

            LinePaint = new Paint();
            LinePaint.SetStyle(Paint.Style.FillAndStroke);

            TextPaint = new Paint();
            TextPaint.AntiAlias = true;
            TextPaint.SetStyle(Paint.Style.FillAndStroke);
            TextPaint.TextAlign = Paint.Align.Center;
            TextPaint.TextSize = layoutManager.GetSmallTextSize();

            Text = Now.ToString("HH:mm") + " (now)";
            var boxLeft = (int)Math.Round(LayoutManager.TimestampToColumn(Now));

            TextBounds = new Rect();
            TextPaint.GetTextBounds(Text, 0, Text.Length, TextBounds);

            // The box's vertical extent is fixed here, from the timebar section height to the
            // layout height; its horizontal edges are recomputed in Draw.
            BoxBounds = new Rect(boxLeft - TextBounds.Width() + 4,
                               layoutManager.GetTimebarSectionHeight(),
                               boxLeft,
                               layoutManager.Height);
        }

        public override void Draw(Canvas canvas)
        {
            // Colours are read from the style on every draw, so a style change shows on the next
            // repaint.
            BoxPaint.Color = new Color(Style.GetColor("Dark"));
            LinePaint.Color = new Color(Style.GetColor("Screaming"));
            TextPaint.Color = new Color(Style.GetColor("Black"));
            Text = (Now.ToString("HH:mm:ss") ?? "");
            // The column comes from the TimestampToColumn overload that takes LeftEdge. The box
            // ends at that column and extends left by the text width plus 4.
            var left = (int)Math.Round(LayoutManager.TimestampToColumn(Now, LeftEdge));
            BoxBounds.Left = left - TextBounds.Width() - 4;
            BoxBounds.Right = left;
            // Only the line is painted. It is 2 pixels wide and its right edge is the marker
            // column.
            canvas.DrawRect(BoxBounds.Right - 2, BoxBounds.Top, BoxBounds.Right, LayoutManager.Height, LinePaint);
        }

        public override int Opacity
        {
            get { return -1; }
        }

        public override void SetAlpha(int alpha)
        {
            BoxPaint.Alpha = alpha;
            LinePaint.Alpha = alpha;
            TextPaint.Alpha = alpha;
        }

        public override void SetColorFilter(ColorFilter cf)
        {
        }

        /// <summary>
        /// The native paints and rects are released only on explicit disposal; the layout manager
        /// reference is dropped either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                BoxBounds.Dispose();
                TextBounds.Dispose();
                BoxPaint.Dispose();
                LinePaint.Dispose();
                TextPaint.Dispose();
            }
            LayoutManager = null;
        }
    }
}
