/*
 * Draws the marker for the selected moment on the timeline. It has a vertical line from the
 * timebar section down to the moment bar, and a rounded box holding the local time label (with an
 * optional X value). At the moment bar it draws a circle, two horizontal lines marking the
 * selected range, and an optional location label. An optional dot marks the chosen duty row. The
 * constructor makes the paints and first rectangles. Draw then rebuilds the label, recomputes
 * positions from SelectedTime, the range and LeftEdge through the layout manager, and updates
 * TouchArea. Every paint shares one alpha value through Show, Hide and Visible.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Eclipse.Logbook.Core.View.DutyGridView;
using System;
using System.Runtime;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
	public class SelectedTimeMarkerDrawable : Drawable
	{
		private Paint BoxPaint;

		private Paint LinePaint;

		private Paint TextPaint;

		private Paint LocationTextPaint;

		private Paint CirclePaint;

		private Paint DutyRowMarkerPaint;

		private Color HighlightColor;

		private Color StandardColor;

		private Color BrightColor;

		private string Text;

		private Rect TextBoxBounds;

		private Rect TextBounds;

		private Rect LocationTextBounds;

		private Rect LocationBounds;

		private RectF DutyRowMarkerBounds;

		/// <summary>
		/// Unselected moment radius from the layout manager. It sets the drawable bounds and the
		/// spacing of the range lines.
		/// </summary>
		private int radius;

		/// <summary>
		/// Show and Hide leave this flag as it is; only the Visible setter changes it.
		/// </summary>
		private bool visible;

		/// <summary>
		/// Extra value added to the time label as " X: ..." when it is not empty.
		/// </summary>
		public string X { get; set; }

		public string Timezone { get; set; }

		/// <summary>
		/// Only values 1 to 4 draw a duty row marker.
		/// </summary>
		public int DutyRow { get; set; }

		public DateTime SelectedTime { get; set; }

		public string Location { get; set; }

		public double LeftEdge { get; set; }

		public DateTime SelectedRangeStart { get; set; }

		public DateTime SelectedRangeEnd { get; set; }

		public TimelineLayoutManager LayoutManager { get; set; }

		public TimelineStyle Style { get; set; }

		public RectF TouchArea { get; set; }

		public SelectedTimeMarkerDrawable(TimelineLayoutManager layoutManager, TimelineStyle style)
		{
			visible = true;
			// Defaults to "Utc"; the label is converted into this timezone before formatting.
			Timezone = "Utc";
			LayoutManager = layoutManager;
			Style = style;
			TouchArea = new RectF();
			BoxPaint = new Android.Graphics.Paint();
			BoxPaint.AntiAlias = true;
			BoxPaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			CirclePaint = new Android.Graphics.Paint();
			CirclePaint.AntiAlias = true;
			CirclePaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			DutyRowMarkerPaint = new Android.Graphics.Paint();
			DutyRowMarkerPaint.AntiAlias = true;
			DutyRowMarkerPaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			LinePaint = new Android.Graphics.Paint();
			LinePaint.AntiAlias = true;
			LinePaint.SetStyle(Android.Graphics.Paint.Style.Stroke);
			TextPaint = new Android.Graphics.Paint();
			TextPaint.AntiAlias = true;
			TextPaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			TextPaint.TextAlign = Android.Graphics.Paint.Align.Center;
			TextPaint.TextSize = LayoutManager.GetSmallTextSize();
			LocationTextPaint = new Android.Graphics.Paint();
			LocationTextPaint.AntiAlias = true;
			LocationTextPaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			LocationTextPaint.TextAlign = Android.Graphics.Paint.Align.Center;
			LocationTextPaint.TextSize = LayoutManager.GetSmallTextSize();
			// At this point SelectedTime still has its default value. The label is built again in
			// Draw, so only the measured size taken from it below is used.
			Text = Eclipse.Logbook.Types.CurrentTime.UtcToLocal(SelectedTime, Timezone).ToString("h:mm tt");
			int selectedColumn = (int)Math.Round(LayoutManager.TimestampToColumn(SelectedTime, LeftEdge));
			radius = layoutManager.GetUnSelectedMomentRadius();
			TextBounds = new Rect();
			TextPaint.GetTextBounds(Text, 0, Text.Length, TextBounds);
			// At this stage the box runs from half the padded text width left of the column to the
			// column itself; Draw makes it symmetric later.
			TextBoxBounds = new Rect(selectedColumn - (TextBounds.Width() + 4) / 2, (int)LayoutManager.GetTopOfTimelineSecondTextLine(), selectedColumn, (int)LayoutManager.GetTopOfTimelineSecondTextLine() + TextBounds.Height() + LayoutManager.GetMargin() * 2);
			LocationBounds = new Rect();
			// A fixed sample string is measured so LocationBounds has a usable text height before
			// any Location is set.
			LocationTextPaint.GetTextBounds("Greeley, CO", 0, "Greeley, CO".Length, LocationBounds);
			// The starting location label rectangle depends on whether the location section is
			// visible: either inside that section, or just above the moment bar bottom.
			if (LayoutManager.IsLocationSectionVisible)
			{
				LocationTextBounds = new Rect(selectedColumn, (int)LayoutManager.GetLocationSectionTop() + LayoutManager.GetMargin(), selectedColumn, (int)(LayoutManager.GetLocationSectionTop() - LayoutManager.GetLocationSectionHeight() - LayoutManager.GetMargin()));
			}
			else
			{
				LocationTextBounds = new Rect(selectedColumn, LayoutManager.GetMomentBarBottom() - LocationBounds.Height() - LayoutManager.GetMargin() * 2, selectedColumn, LayoutManager.GetMomentBarBottom() - LayoutManager.GetMargin());
			}
		}

		public override void Draw(Canvas canvas)
		{
			// Rebuilding the label on each draw means changes to SelectedTime, Timezone or X show
			// up without any other call.
			Text = Eclipse.Logbook.Types.CurrentTime.UtcToLocal(SelectedTime, Timezone).ToString("h:mm tt");
			if (!string.IsNullOrEmpty(X))
			{
				Text = Text + " X: " + X;
			}
			BoxPaint.Color = new Color(Style.GetColor("Bright"));
			CirclePaint.Color = new Color(Style.GetColor("Standard"));
			TextPaint.Color = new Color(Style.GetColor("Black"));
			HighlightColor = new Color(Style.GetColor("Highlight"));
			StandardColor = new Color(Style.GetColor("Standard"));
			BrightColor = new Color(Style.GetColor("Bright"));
			// These three assignments replace the colours just set above, so the box is "Bright",
			// the lines "Standard" and the row marker "Highlight".
			BoxPaint.Color = BrightColor;
			LinePaint.Color = StandardColor;
			DutyRowMarkerPaint.Color = HighlightColor;
			LocationTextPaint.Color = StandardColor;
			// Re-applies the visibility flag so every paint's alpha is reset to 255 or 0 before
			// drawing.
			Visible = visible;
			int selectedColumn = (int)Math.Round(LayoutManager.TimestampToColumn(SelectedTime, LeftEdge));
			// The drawable bounds cover the moment bar marker: radius tall from the moment bar
			// top, and radius/2 wide starting radius/2 left of the column.
			base.Bounds.Top = LayoutManager.Height - LayoutManager.GetMomentBarHeight();
			base.Bounds.Left = selectedColumn - radius / 2;
			base.Bounds.Bottom = base.Bounds.Top + radius;
			base.Bounds.Right = base.Bounds.Left + radius / 2;
			// The label box is centred on the column. With a text width of 60, each side is
			// (60+4)/2 = 32, so column 200 gives left 168 and right 232.
			TextBoxBounds.Left = selectedColumn - (TextBounds.Width() + 4) / 2;
			TextBoxBounds.Right = selectedColumn + (TextBounds.Width() + 4) / 2;
			int textBoxCenterX = TextBoxBounds.CenterX();
			int timebarSectionHeight = LayoutManager.GetTimebarSectionHeight();
			int height = LayoutManager.Height;
			int momentBarHeight = LayoutManager.GetMomentBarHeight();
			int momentBarTop = height - momentBarHeight;
			// The vertical guide line runs from the bottom of the timebar section to the top of
			// the moment bar, through the centre of the label box.
			canvas.DrawLine(textBoxCenterX, timebarSectionHeight, textBoxCenterX, momentBarTop, LinePaint);
			canvas.DrawRoundRect(new RectF(TextBoxBounds), 3.5f, 3.5f, BoxPaint);
			// The text is centred horizontally. Its baseline is the box's vertical centre plus
			// half the text height, so the glyphs sit roughly centred.
			canvas.DrawText(Text, TextBoxBounds.Left + TextBoxBounds.Width() / 2, TextBoxBounds.Top + TextBoxBounds.Height() / 2 + (TextBounds.Bottom - TextBounds.Top) / 2, TextPaint);
			float x = (float)LayoutManager.TimestampToColumn(SelectedTime, LeftEdge);
			float momentBarCenterY = LayoutManager.Height - LayoutManager.GetMomentBarHeight() / 2;
			// The circle fits inside the moment bar with two margins to spare on each side of the
			// centre line.
			int circleRadius = LayoutManager.GetMomentBarHeight() / 2 - LayoutManager.GetMargin() * 2;
			if (!string.IsNullOrEmpty(Location))
			{
				// The location label starts just right of the circle, two margins clear, and is as
				// wide as the measured Location text.
				LocationTextPaint.GetTextBounds(Location, 0, Location.Length, LocationBounds);
				LocationTextBounds.Left = selectedColumn + circleRadius + LayoutManager.GetMargin() * 2;
				LocationTextBounds.Right = selectedColumn + circleRadius + LocationBounds.Width() + LayoutManager.GetMargin() * 2;
				canvas.Save();
				LocationTextBounds.Top = LayoutManager.GetMomentBarTop() + LayoutManager.GetMargin();
				canvas.DrawText(Location, LocationTextBounds.Left + LocationTextBounds.Width() / 2, LocationTextBounds.Top + LocationTextBounds.Height() / 2 + (LocationBounds.Bottom - LocationBounds.Top) / 2, LocationTextPaint);
			}
			// Rows outside 1 to 4, including the default 0, draw no row marker.
			if (DutyRow > 0 && DutyRow <= 4)
			{
				int markerRadius = LayoutManager.GetUnSelectedMomentRadius() / 2;
				// The marker is a square half the unselected radius on each side, centred on the
				// selected column and the row centre.
				DutyRowMarkerBounds = new RectF(selectedColumn - markerRadius, LayoutManager.GetRowCenter(DutyRow) - markerRadius, selectedColumn + markerRadius, LayoutManager.GetRowCenter(DutyRow) + markerRadius);
				canvas.DrawRoundRect(DutyRowMarkerBounds, selectedColumn, LayoutManager.GetRowCenter(DutyRow), DutyRowMarkerPaint);
			}
			float rangeStartX = (float)LayoutManager.TimestampToColumn(SelectedRangeStart, LeftEdge);
			float rangeEndX = (float)LayoutManager.TimestampToColumn(SelectedRangeEnd, LeftEdge);
			// The two range lines sit radius/2 above and below the moment bar centre, from the
			// range start column to the range end column.
			float rangeTopY = momentBarCenterY - radius / 2f;
			float rangeBottomY = momentBarCenterY + radius / 2f;
			canvas.DrawLine(rangeStartX, rangeTopY, rangeEndX, rangeTopY, LinePaint);
			canvas.DrawLine(rangeStartX, rangeBottomY, rangeEndX, rangeBottomY, LinePaint);
			// The circle is drawn twice: filled in the "Standard" colour, then outlined with the
			// stroke-only LinePaint.
			canvas.DrawCircle(x, momentBarCenterY, circleRadius, CirclePaint);
			canvas.DrawCircle(x, momentBarCenterY, circleRadius, LinePaint);
			// The touch area reaches from the moment bar top to the bottom of the view, and from
			// the circle's left side to past the range end. The touch flub widens it on all four
			// sides.
			TouchArea.Top = LayoutManager.Height - LayoutManager.GetMomentBarHeight() - LayoutManager.GetTouchFlub();
			TouchArea.Left = (float)LayoutManager.TimestampToColumn(SelectedTime) - circleRadius - LayoutManager.GetTouchFlub();
			TouchArea.Right = (float)LayoutManager.TimestampToColumn(SelectedRangeEnd) + radius + LayoutManager.GetTouchFlub();
			TouchArea.Bottom = LayoutManager.Height + LayoutManager.GetTouchFlub();
		}

		/// <summary>
		/// -1 is the Android PixelFormat value for opaque.
		/// </summary>
		public override int Opacity => -1;

		public void Show()
		{
			SetAlpha(255);
		}

		public void Hide()
		{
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

		public override void SetAlpha(int alpha)
		{
			BoxPaint.Alpha = alpha;
			LinePaint.Alpha = alpha;
			TextPaint.Alpha = alpha;
			LocationTextPaint.Alpha = alpha;
			CirclePaint.Alpha = alpha;
			DutyRowMarkerPaint.Alpha = alpha;
		}

		public override void SetColorFilter(Android.Graphics.ColorFilter cf)
		{
		}

		/// <summary>
		/// DutyRowMarkerBounds is only created when a row marker has been drawn, so it is checked
		/// for null before disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				TextBoxBounds.Dispose();
				TextBounds.Dispose();
				BoxPaint.Dispose();
				LinePaint.Dispose();
				TextPaint.Dispose();
				LocationTextPaint.Dispose();
				LocationBounds.Dispose();
				LocationTextBounds.Dispose();
				CirclePaint.Dispose();
				DutyRowMarkerPaint.Dispose();
				if (DutyRowMarkerBounds != null)
				{
					DutyRowMarkerBounds.Dispose();
				}
			}
			LayoutManager = null;
			Style = null;
		}
	}
}
