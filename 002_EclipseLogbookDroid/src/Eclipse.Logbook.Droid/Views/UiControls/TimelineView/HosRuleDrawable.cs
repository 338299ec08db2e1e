/*
 * Draws one HosRule as a small rounded label above the timeline ticks, with a thin vertical line
 * below it. The label is placed at the moment the rule's available time runs out after the last
 * audit. The geometry is computed once in the constructor from the rule and the layout manager.
 * Draw only shifts it left by LeftEdge and recolours it from the style, choosing the violation or
 * compliance colour depending on whether Used exceeds Limit. The drawable starts shown at half
 * alpha.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Eclipse.Logbook.Core.View.DutyGridView;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    public class HosRuleDrawable : Drawable
    {
        public Color InComplianceColor = Color.DarkGreen;
        public Color InViolationColor = Color.Red;
        public TimelineLayoutManager LayoutManager { get; set; }
        public TimelineStyle Style { get; set; }
        public DateTime LastAuditTimestamp { get; set; }
        public double LeftEdge { get; set; }
        private bool visible = true;

        private Paint BoxPaint;
        private Paint LinePaint;
        private Paint TextPaint;
        private string Text;
        private Rect BoxBounds;
        private Rect TextBounds;
        private TimeSpan Used;
        private TimeSpan Limit;
        private TimeSpan Available;

        public HosRuleDrawable(TimelineLayoutManager layoutManager, TimelineStyle style, HosRule hosRule, DateTime lastAuditTimestamp)
        {
            LayoutManager = layoutManager;
            Style = style;
            LastAuditTimestamp = lastAuditTimestamp;
            Used = hosRule.Used;
            Limit = hosRule.Limit;
            Available = hosRule.Available;

            BoxPaint = new Paint();
            BoxPaint.SetStyle(Paint.Style.FillAndStroke);

            LinePaint = new Paint();
            LinePaint.SetStyle(Paint.Style.FillAndStroke);

            TextPaint = new Paint();
            TextPaint.AntiAlias = true;
            TextPaint.SetStyle(Paint.Style.FillAndStroke);
            TextPaint.TextAlign = Paint.Align.Center;
            TextPaint.TextSize = layoutManager.GetSmallTextSize();

            Text = hosRule.Rule;

            var boxWidth = (int)Math.Round(TextPaint.MeasureText(Text)) + 4;
            // The left edge is the column for LastAuditTimestamp plus Available. For example, an
            // audit at 08:00 with 3 hours available places the label at the 11:00 column.
            var boxLeft = (int)Math.Round(LayoutManager.TimestampToColumn(LastAuditTimestamp + Available));

            TextBounds = new Rect();
            TextPaint.GetTextBounds(Text, 0, Text.Length, TextBounds);

            // Horizontally, the box spans the measured text width plus 4 and one margin.
            // Vertically, it runs from one margin above the top of the ticks to the text height
            // plus one margin below it.
            BoxBounds = new Rect(boxLeft,
                               (int)LayoutManager.GetTopOfTimelineTicks() - LayoutManager.GetMargin(),
                               boxLeft + boxWidth + LayoutManager.GetMargin(),
                               (int)LayoutManager.GetTopOfTimelineTicks() + TextBounds.Height() + LayoutManager.GetMargin());

            Show();
        }

        public override void Draw(Canvas canvas)
        {
            InComplianceColor = new Color(Style.GetColor("InCompliance"));
            InViolationColor = new Color(Style.GetColor("InViolation"));

            TextPaint.Color = new Color(Style.GetColor("Bright"));
            LinePaint.SetColorFilter(new PorterDuffColorFilter(new Color(Style.GetColor("LightenFilter")), PorterDuff.Mode.Multiply));
            BoxPaint.Color = InComplianceColor;
            LinePaint.Color = InComplianceColor;
            // Only strictly exceeding the limit counts as a violation; Used equal to Limit keeps
            // the compliance colour.
            if (Used > Limit)
            {
                BoxPaint.Color = InViolationColor;
                LinePaint.Color = InViolationColor;
            }

            // Assigning the Paint colours above also reset their alphas, so visibility is
            // reapplied here to restore 127 or 0.
            Visible = visible;
            var box = new RectF(BoxBounds);
            // LeftEdge is subtracted horizontally only, so the label shifts sideways while its
            // vertical position stays fixed.
            box.Left -= (int)LeftEdge;
            box.Right -= (int)LeftEdge;
            canvas.DrawRoundRect(box, 3.5f, 3.5f, BoxPaint);
            // Baseline offset: a 30-pixel box with 12-pixel text gives 30 - 12 + 5 = 23, so the
            // baseline sits 11.5 below the box centre.
            float radius = box.Bottom - box.Top - (TextBounds.Bottom - TextBounds.Top) + 5;
            canvas.DrawText(Text, 0, Text.Length, box.CenterX(), box.CenterY() + radius / 2, TextPaint);
            // The 2-pixel line runs from the top of the box down to the layout height minus the
            // moment section height.
            canvas.DrawRect(box.Left, box.Top, box.Left + 2, LayoutManager.Height - LayoutManager.GetMomentSectionHeight(), LinePaint);
        }

        public void Show()
        {
            visible = true;
            // Shown means half alpha, so the label and line stay translucent, in line with the
            // translucent Opacity value below.
            SetAlpha(127);
        }

        public void Hide()
        {
            visible = false;
            SetAlpha(0);
        }

        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (visible)
                    Show();
                else
                    Hide();
            }
        }

        public override int Opacity
        {
            get { return -3; }
        }

        public override void SetAlpha(int alpha)
        {
            TextPaint.Alpha = alpha;
            LinePaint.Alpha = alpha;
            BoxPaint.Alpha = alpha;
        }

        public override void SetColorFilter(ColorFilter cf)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                BoxPaint.Dispose();
                LinePaint.Dispose();
                TextPaint.Dispose();
                BoxBounds.Dispose();
                TextBounds.Dispose();
            }
            BoxPaint = null;
            LinePaint = null;
            TextPaint = null;
            BoxBounds = null;
            TextBounds = null;
            LayoutManager = null;
            Style = null;
        }
    }
}
