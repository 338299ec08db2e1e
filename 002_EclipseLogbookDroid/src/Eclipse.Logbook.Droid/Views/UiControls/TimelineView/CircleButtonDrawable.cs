/*
 * A tappable timeline button, drawn either as a filled circle or, when a glyph drawable is given,
 * as that glyph stretched over the same square. Colours are read from the TimelineStyle on every
 * Draw, so style changes take effect on the next repaint. Draw also records where the button ended
 * up in Bounds and TouchArea, and IsTouched tests against TouchArea, so hit testing reflects the
 * most recent draw. Show, Hide and Visible toggle visibility by setting the alpha of all three
 * paints to 255 or 0.
 */
using System;
using Eclipse.Logbook.Core.View.DutyGridView;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    public class CircleButtonDrawable : Drawable, IButtonDrawable
    {
        private Paint BoxPaint;
        private Paint LinePaint;
        private Paint CirclePaint;
        private Color HighlightColor;
        private Color StandardColor;
        private Color BrightColor;
        public TimelineLayoutManager LayoutManager { get; set; }
        public TimelineStyle Style { get; set; }
        public Drawable Glyph { get; set; }
        public RectF TouchArea { get; set; }
        public Clicked OnClicked { get; set; }
        public string Category { get; set; }
        public object Tag { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public bool FixedPosition { get; set; }
        public float LeftEdge { get; set; }
        public float CircleRadius { get; set; }
        private bool visible = true;

        public CircleButtonDrawable(TimelineLayoutManager layoutManager, TimelineStyle style, Drawable glyph, float circleRadius, float x, float y, bool fixedPosition, string category, Clicked onClicked)
        {
            LayoutManager = layoutManager;
            Style = style;
            Glyph = glyph;
            OnClicked = onClicked;
            CircleRadius = circleRadius;
            X = x;
            Y = y;
            FixedPosition = fixedPosition;
            Category = category;
            // Empty until the first Draw, so IsTouched returns false for any point before the
            // button has been drawn.
            TouchArea = new RectF();

            BoxPaint = new Paint();
            BoxPaint.AntiAlias = true;
            BoxPaint.SetStyle(Paint.Style.FillAndStroke);

            LinePaint = new Paint();
            LinePaint.AntiAlias = true;
            LinePaint.SetStyle(Paint.Style.FillAndStroke);

            CirclePaint = new Paint();
            CirclePaint.AntiAlias = true;
            CirclePaint.SetStyle(Paint.Style.FillAndStroke);
        }

        public override void Draw(Canvas canvas)
        {
            BoxPaint.Color = new Color(Style.GetColor("Bright"));
            CirclePaint.Color = new Color(Style.GetColor("Standard"));
            LinePaint.Color = new Color(Style.GetColor("Standard"));
            HighlightColor = new Color(Style.GetColor("Highlight"));
            StandardColor = new Color(Style.GetColor("Standard"));
            BrightColor = new Color(Style.GetColor("Bright"));

            BoxPaint.Color = BrightColor;
            LinePaint.Color = StandardColor;

            // Setting a Paint colour also replaces its alpha, so visibility is reapplied after the
            // colours above to restore 255 or 0.
            Visible = visible;

            var radius = CircleRadius;
            // The square's side is twice the radius plus half the margin, truncated. For example,
            // radius 20 and margin 7 give 3.5, truncated to 3, and a side of 43, with the top-left
            // corner at (X, Y).
            var margin = Math.Truncate(LayoutManager.GetMargin() / 2.0);
            var box = new RectF();
            box.Left = X;
            box.Top = Y;
            box.Right = (float)(box.Left + radius * 2f + margin);
            box.Bottom = (float)(box.Top + radius * 2f + margin);

            if (Glyph == null)
            {
                canvas.DrawCircle(box.CenterX(), box.CenterY(), radius, CirclePaint);
            }
            else
            {
                // A glyph replaces the circle and is stretched over the whole square, including
                // the half-margin.
                Glyph.SetBounds((int)box.Left, (int)box.Top, (int)box.Right, (int)box.Bottom);
                Glyph.Draw(canvas);
            }

            Bounds = new Rect((int)box.Left, (int)box.Top, (int)box.Right, (int)box.Bottom);
            TouchArea = box;
        }

        public override int Opacity
        {
            get { return -1; }
        }

        public void Show()
        {
            visible = true;
            SetAlpha(255);
        }

        public void Hide()
        {
            visible = false;
            SetAlpha(0);
        }

        /// <summary>
        /// The setter routes through Show or Hide, which set the field again and update the paint
        /// alphas.
        /// </summary>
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

        public override void SetAlpha(int alpha)
        {
            BoxPaint.Alpha = alpha;
            LinePaint.Alpha = alpha;
            CirclePaint.Alpha = alpha;
        }

        public override void SetColorFilter(ColorFilter cf)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // Disposing releases the glyph as well, so a glyph passed in should not be used
                // elsewhere after this button is disposed.
                if (Glyph != null) Glyph.Dispose();
                BoxPaint.Dispose();
                LinePaint.Dispose();
                CirclePaint.Dispose();
            }
            LayoutManager = null;
            Style = null;
            Glyph = null;
        }

        public bool IsTouched(float x, float y)
        {
            return TouchArea.Contains(x, y);
        }
    }
}
