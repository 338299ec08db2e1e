/*
 * Draws the rest forecast marker on the timeline. It is a small rounded box labelled with the
 * target rest hours, plus a thin vertical line running down from it. The box's horizontal place is
 * fixed at construction: the last audit time plus the minimum rest, turned into a column by the
 * layout manager. Draw then moves the box left by LeftEdge so it scrolls with the timeline.
 * Colours are read from the style on every Draw. Alpha is shared by all three paints, and Show
 * uses half opacity.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Eclipse.Logbook.Core.View.DutyGridView;
using System;
using System.Runtime;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
	public class RestForcastDrawable : Drawable, IDisposable
	{
		private Paint BoxPaint;

		private Paint LinePaint;

		private Paint TextPaint;

		/// <summary>
		/// Box position in unscrolled timeline columns, worked out once in the constructor.
		/// </summary>
		private Rect BoxBounds;

		/// <summary>
		/// Measured size of Text, used to centre the label vertically inside the box.
		/// </summary>
		private Rect TextBounds;

		private string Text;

		public TimelineLayoutManager LayoutManager { get; set; }

		public TimelineStyle Style { get; set; }

		public DateTime LastAuditTimestamp { get; set; }

		public double LeftEdge { get; set; }

		/// <summary>
		/// This public colour is not read by Draw, which takes the box colour from the style's
		/// "Rest" entry.
		/// </summary>
		public Color RestColor = Color.DarkGreen;

		private bool visible = true;

		public RestForcastDrawable(TimelineLayoutManager layoutManager, TimelineStyle style, Eclipse.Logbook.Types.RestForcast forcast, DateTime lastAuditTimestamp)
		{
			LayoutManager = layoutManager;
			Style = style;
			LastAuditTimestamp = lastAuditTimestamp;
			BoxPaint = new Android.Graphics.Paint();
			BoxPaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			TextPaint = new Android.Graphics.Paint();
			TextPaint.AntiAlias = true;
			TextPaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			TextPaint.TextAlign = Android.Graphics.Paint.Align.Center;
			TextPaint.TextSize = LayoutManager.GetSmallTextSize();
			LinePaint = new Android.Graphics.Paint();
			LinePaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			// The box's left edge is the column of LastAuditTimestamp plus MinimumRest, rounded to
			// the nearest pixel.
			int val = (int)Math.Round(LayoutManager.TimestampToColumn(LastAuditTimestamp + forcast.MinimumRest));
			// TimeSpan.Hours is the hour part (0 to 23), not the total hours. A 10-hour target
			// gives "10hr".
			Text = forcast.TargetRest.Hours + "hr";
			// The box is as wide as the label plus 4 pixels, so a label that measures 30.4 pixels
			// gives a 34-pixel box.
			int num = (int)Math.Round(TextPaint.MeasureText(Text)) + 4;
			BoxBounds = new Rect(val, (int)LayoutManager.GetTopOfTimelineFirstTextLine(), val + num, (int)LayoutManager.GetTopOfTimelineSecondTextLine() - LayoutManager.GetMargin());
			TextBounds = new Rect();
			TextPaint.GetTextBounds(Text, 0, Text.Length, TextBounds);
			// Show sets the starting alpha to 127, so the marker is half transparent from the
			// start.
			Show();
		}

		public override void Draw(Canvas canvas)
		{
			BoxPaint.Color = new Color(Style.GetColor("Rest"));
			TextPaint.Color = new Color(Style.GetColor("Standard"));
			LinePaint.Color = BoxPaint.Color;
			// The line uses the box colour multiplied by the style's "LightenFilter" colour, so it
			// differs from the box only through that filter.
			LinePaint.SetColorFilter(new PorterDuffColorFilter(new Color(Style.GetColor("LightenFilter")), PorterDuff.Mode.Multiply));
			Visible = visible;
			RectF rectF = new RectF(BoxBounds);
			// LeftEdge is truncated to an int before the shift, so any scroll offset below one
			// pixel is dropped.
			rectF.Left -= (int)LeftEdge;
			rectF.Right -= (int)LeftEdge;
			canvas.DrawRoundRect(rectF, 3.5f, 3.5f, BoxPaint);
			// Vertical offset: box height minus text height plus two margins. Half of it is added
			// to the box centre to place the text baseline.
			int num = BoxBounds.Bottom - BoxBounds.Top - (TextBounds.Bottom - TextBounds.Top) + LayoutManager.GetMargin() * 2;
			canvas.DrawText(Text, 0, Text.Length, rectF.CenterX(), rectF.CenterY() + num / 2, TextPaint);
			// A 2-pixel-wide line runs from the box top down to the layout height minus the moment
			// section height.
			canvas.DrawRect(rectF.Left, rectF.Top, rectF.Left + 2f, LayoutManager.Height - LayoutManager.GetMomentSectionHeight(), LinePaint);
		}

		public void Show()
		{
			visible = true;
			// Shown state is half opacity (127), not fully opaque.
			SetAlpha(127);
		}

		public void Hide()
		{
			visible = false;
			SetAlpha(0);
		}

		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
				if (visible)
				{
					Show();
				}
				else
				{
					Hide();
				}
			}
		}

		/// <summary>
		/// -3 is the Android PixelFormat value for translucent, which fits the half alpha.
		/// </summary>
		public override int Opacity => -3;

		public override void SetAlpha(int alpha)
		{
			LinePaint.Alpha = alpha;
			BoxPaint.Alpha = alpha;
			TextPaint.Alpha = alpha;
		}

		public override void SetColorFilter(ColorFilter cf)
		{
		}

		/// <summary>
		/// The Rect and Paint objects are released only on an explicit dispose.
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
			Style = null;
		}
	}
}
