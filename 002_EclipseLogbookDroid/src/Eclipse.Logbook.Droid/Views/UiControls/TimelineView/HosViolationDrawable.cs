/*
 * Draws one HosViolation as a bar across the columns from its start time to its end time, just
 * below the timebar section. It also draws a label box carrying the rule text at the start column,
 * near the timeline ticks. Both rectangles are computed in the constructor. Draw fills both in the
 * style's violation colour, shifted left by LeftEdge, and writes the text left-aligned inside the
 * label box. Alpha and colour filter requests are ignored.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Eclipse.Logbook.Core.View.DutyGridView;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    public class HosViolationDrawable : Drawable
    {
        public TimelineLayoutManager LayoutManager { get; set; }
        public TimelineStyle Style { get; set; }
        public double LeftEdge { get; set; }
        private Paint LinePaint, TextPaint;
        private String Text;
        private Single TextLength;
        private Rect TextBounds, BoxBounds;

        public HosViolationDrawable(TimelineLayoutManager layoutManager, TimelineStyle style, HosViolation hosViolation, DateTime lastAuditTimestamp)
        {
            LayoutManager = layoutManager;
            Style = style;
            Text = hosViolation.Rule;

            TextPaint = new Paint();
            TextPaint.AntiAlias = true;
            TextPaint.Color = TimelineStyleHelper.ToColor(style, "Bright");
            TextPaint.SetStyle(Paint.Style.FillAndStroke);
            TextPaint.TextAlign = Paint.Align.Left;
            TextPaint.TextSize = layoutManager.GetTinyTextSize();

            LinePaint = new Paint();
            LinePaint.AntiAlias = true;
            LinePaint.SetStyle(Paint.Style.FillAndStroke);

            // The bar is three margins tall, starting at the timebar section height, and its width
            // follows the violation's duration in columns.
            Bounds = new Rect((int)LayoutManager.TimestampToColumn(hosViolation.StartTime), LayoutManager.GetTimebarSectionHeight(), (int)LayoutManager.TimestampToColumn(hosViolation.EndTime), LayoutManager.GetTimebarSectionHeight() + LayoutManager.GetMargin() * 3);

            var boxWidth = (int)Math.Round(TextPaint.MeasureText(Text)) + 4;
            var boxLeft = (int)Math.Round(LayoutManager.TimestampToColumn(hosViolation.StartTime));

            TextBounds = new Rect();
            TextPaint.GetTextBounds(Text, 0, Text.Length, TextBounds);

            // The label uses the same geometry as HosRuleDrawable's: it is the measured text width
            // plus 4 and one margin wide, and runs from one margin above the top of the ticks to
            // the text height plus one margin below it.
            BoxBounds = new Rect(boxLeft,
                               (int)LayoutManager.GetTopOfTimelineTicks() - LayoutManager.GetMargin(),
                               boxLeft + boxWidth + LayoutManager.GetMargin(),
                               (int)LayoutManager.GetTopOfTimelineTicks() + TextBounds.Height() + LayoutManager.GetMargin());
        }

        public override void Draw(Canvas canvas)
        {
            // The colour is read on each draw, so a style change shows on the next repaint. Both
            // rectangles share this paint.
            LinePaint.Color = TimelineStyleHelper.ToColor(Style, "InViolation");

            var box = new RectF(Bounds);
            box.Left -= (int)LeftEdge;
            box.Right -= (int)LeftEdge;
            TextBounds.Left -= (int)LeftEdge;
            TextBounds.Right -= (int)LeftEdge;

            canvas.DrawRoundRect(box, 3.5f, 3.5f, LinePaint);
            var boxbox = new RectF(BoxBounds);
            boxbox.Left -= (int)LeftEdge;
            boxbox.Right -= (int)LeftEdge;
            canvas.DrawRoundRect(boxbox, 3.5f, 3.5f, LinePaint);
            float radius = boxbox.Bottom - boxbox.Top - (TextBounds.Bottom - TextBounds.Top) + 5;
            // The text starts one margin in from the label's left edge and uses the same baseline
            // offset as the rule label.
            canvas.DrawText(Text, 0, Text.Length, boxbox.Left + LayoutManager.GetMargin(), boxbox.CenterY() + radius / 2, TextPaint);
        }

        public override int Opacity
        {
            get { return -1; }
        }

        public override void SetAlpha(int alpha)
        {
            return;
        }

        public override void SetColorFilter(ColorFilter cf)
        {
            return;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                TextBounds.Dispose();
                LinePaint.Dispose();
                TextPaint.Dispose();
            }
            LayoutManager = null;
            Style = null;
        }
    }
}
