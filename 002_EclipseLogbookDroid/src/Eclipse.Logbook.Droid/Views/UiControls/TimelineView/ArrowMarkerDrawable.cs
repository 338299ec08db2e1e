/*
 * A drawable that paints a dark grey arrow-shaped label carrying text, pointing right when Forward
 * is set and left otherwise. The constructor fixes all the geometry: it measures the text at the
 * layout manager's small text size and builds the box with its bottom-left corner at the given
 * location. Changing Text afterwards changes what is drawn but not the box size.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Eclipse.Logbook.Core.View.DutyGridView;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    public class ArrowMarkerDrawable : Drawable
    {
        public string Text { get; set; }
        public bool Forward { get; set; }
        public TimelineLayoutManager LayoutManager { get; set; }
        private Paint TextPaint, LinePaint, BoxPaint;
        private Rect BoxBounds, TextBounds;

        public ArrowMarkerDrawable(TimelineLayoutManager converter,
                                   string text,
                                   Point location,
                                   bool forward)
        {
            LayoutManager = converter;
            Text = text;
            Forward = forward;

            BoxPaint = new Paint();
            BoxPaint.Color = Color.DarkGray;
            BoxPaint.SetStyle(Paint.Style.FillAndStroke);
            BoxPaint.AntiAlias = true;

            TextPaint = new Paint();
            TextPaint.AntiAlias = true;
            TextPaint.Color = Color.Black;
            TextPaint.SetStyle(Paint.Style.FillAndStroke);
            TextPaint.TextAlign = Paint.Align.Center;
            TextPaint.TextSize = LayoutManager.GetSmallTextSize();

            LinePaint = new Paint();
            LinePaint.Color = Color.DarkGray;
            LinePaint.SetStyle(Paint.Style.FillAndStroke);
            LinePaint.SetShader(new LinearGradient(0, 0, 0, LayoutManager.Height, Color.DarkGray, Color.Transparent, Shader.TileMode.Clamp));

            TextBounds = new Rect();
            TextPaint.GetTextBounds(Text, 0, Text.Length, TextBounds);

            BoxBounds = new Rect();
            BoxBounds.Left = location.X;
            BoxBounds.Bottom = location.Y;
            // The box is exactly the size of the text bounds, with no padding. For example,
            // location (100, 50) and text 40 wide by 12 high give left 100, right 140, top 38 and
            // bottom 50.
            BoxBounds.Right = BoxBounds.Left + TextBounds.Width();
            BoxBounds.Top = BoxBounds.Bottom - TextBounds.Height();
        }

        public override void Draw(Canvas canvas)
        {
            DrawArrow(BoxBounds, Forward, canvas, BoxPaint);
            // The text is centre-aligned, so x is the middle of the box. The baseline sits half
            // the text height below the box's vertical centre.
            canvas.DrawText(Text, BoxBounds.Left + BoxBounds.Width() / 2, BoxBounds.Top + BoxBounds.Height() / 2 + (TextBounds.Bottom - TextBounds.Top) / 2, TextPaint);
        }

        /// <summary>
        /// Traces the rectangle clockwise and adds one point half the box width outside it. For the
        /// 100..140 box, the forward tip is at x 160 and the backward tip at x 80, both at the
        /// vertical centre.
        /// </summary>
        private void DrawArrow(Rect box, bool forward, Canvas canvas, Paint paint)
        {
            var path = new Path();
            path.MoveTo(box.Left, box.Top);
            path.LineTo(box.Right, box.Top);
            if (forward) path.LineTo(box.Right + box.Width() / 2, box.CenterY());
            path.LineTo(box.Right, box.Bottom);
            path.LineTo(box.Left, box.Bottom);
            if (!forward) path.LineTo(box.Left - box.Width() / 2, box.CenterY());
            path.LineTo(box.Left, box.Top);
            path.Close();
            canvas.DrawPath(path, paint);
        }

        public override int Opacity
        {
            get { return -1; }
        }

        /// <summary>
        /// Applies the alpha to every paint; colour filters are ignored.
        /// </summary>
        public override void SetAlpha(int alpha)
        {
            TextPaint.Alpha = alpha;
            LinePaint.Alpha = alpha;
            BoxPaint.Alpha = alpha;
        }

        public override void SetColorFilter(ColorFilter cf)
        {
        }

        /// <summary>
        /// Releases the native paints and rects only on explicit disposal, but drops the layout
        /// manager reference in both cases.
        /// </summary>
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
            LayoutManager = null;
        }
    }
}
