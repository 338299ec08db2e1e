/*
 * Draws a rectangular timeline button: a filled box with a caption, both placed from the X, Y,
 * Width, Height and Margin values. The constructor creates two paints. BoxPaint fills the box in
 * Background, and LinePaint draws the caption in Foreground at FontSize. Draw works out the box
 * each time from the current values, stores it as both the drawable bounds and TouchArea, and
 * IsTouched tests against that stored area. Show, Hide and Visible switch between opaque and
 * invisible by changing the alpha of both paints.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Eclipse.Logbook.Core.View.DutyGridView;
using System;
using System.Linq;
using System.Runtime;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
	public class RectangleButtonDrawable : Drawable, IButtonDrawable
	{
		/// <summary>
		/// Fills the box in the Background colour given at construction; later changes to
		/// Background are not copied into this paint.
		/// </summary>
		private Paint BoxPaint;

		/// <summary>
		/// Draws the caption text; its colour and size come from Foreground and FontSize when the
		/// object is built.
		/// </summary>
		private Paint LinePaint;

		private Color HighlightColor;

		private Color StandardColor;

		private Color BrightColor;

		public TimelineLayoutManager LayoutManager { get; set; }

		public TimelineStyle Style { get; set; }

		public RectF TouchArea { get; set; }

		public Clicked OnClicked { get; set; }

		public string Category { get; set; }

		public object Tag { get; set; }

		public string Caption { get; set; }

		public int FontSize { get; set; }

		public float Margin { get; set; }

		public float X { get; set; }

		public float Y { get; set; }

		public float Width { get; set; }

		public float Height { get; set; }

		public bool FixedPosition { get; set; }

		public float LeftEdge { get; set; }

		public Color Background { get; set; }

		public Color Foreground { get; set; }

		/// <summary>
		/// Backing flag for Visible. Draw re-applies it on every call, so the paint alpha always
		/// matches it.
		/// </summary>
		private bool visible = true;

		/// <summary>
		/// Paints are set up once here, so colour and size changes made afterwards through the
		/// public properties do not reach them.
		/// </summary>
		public RectangleButtonDrawable(TimelineLayoutManager layoutManager, TimelineStyle style, string caption, int fontSize, float x, float y, float width, float height, float margin, bool fixedPosition, Color background, Color foreground, string category, Clicked onClicked)
		{
			LayoutManager = layoutManager;
			Style = style;
			Caption = caption;
			FontSize = fontSize;
			Background = background;
			Foreground = foreground;
			OnClicked = onClicked;
			Margin = margin;
			X = x;
			Y = y;
			Width = width;
			Height = height;
			FixedPosition = fixedPosition;
			Category = category;
			TouchArea = new RectF();
			BoxPaint = new Android.Graphics.Paint();
			BoxPaint.AntiAlias = true;
			BoxPaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			BoxPaint.Color = Background;
			LinePaint = new Android.Graphics.Paint();
			LinePaint.AntiAlias = true;
			LinePaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			LinePaint.Color = Foreground;
			LinePaint.TextSize = FontSize;
		}

		public override void Draw(Canvas canvas)
		{
			HighlightColor = new Color(Style.GetColor("Highlight"));
			StandardColor = new Color(Style.GetColor("Standard"));
			BrightColor = new Color(Style.GetColor("Bright"));
			// Assigning the flag to itself runs Show or Hide, which sets the paint alpha back to
			// 255 or 0 before anything is drawn.
			Visible = visible;
			// The box is moved left by Margin and down by Margin, and it is one Margin wider and
			// taller than Width and Height. For example, X=100, Y=20, Width=80, Height=30 and
			// Margin=4 give left 96, top 24, right 180 and bottom 58.
			RectF rectF = new RectF();
			rectF.Left = X - Margin;
			rectF.Top = Y + Margin;
			rectF.Right = rectF.Left + Width + Margin;
			rectF.Bottom = rectF.Top + Height + Margin;
			canvas.DrawRect(rectF, BoxPaint);
			LinePaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			// The caption baseline sits half of the default text height plus Margin below the box
			// top, starting at the box's left edge.
			canvas.DrawText(Caption, rectF.Left, rectF.Top + (LayoutManager.GetHeightOfDefaultText() + Margin) / 2f, LinePaint);
			// Bounds and TouchArea are only set during Draw. Until the first draw, IsTouched tests
			// an empty RectF.
			base.Bounds = new Rect((int)rectF.Left, (int)rectF.Top, (int)rectF.Right, (int)rectF.Bottom);
			TouchArea = rectF;
		}

		/// <summary>
		/// -1 is the Android PixelFormat value for opaque.
		/// </summary>
		public override int Opacity => -1;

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
		}

		/// <summary>
		/// Colour filters are ignored; this drawable always draws in its own paint colours.
		/// </summary>
		public override void SetColorFilter(ColorFilter cf)
		{
		}

		/// <summary>
		/// Paints are released only on an explicit dispose. The references to the layout manager
		/// and style are cleared in both cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				BoxPaint.Dispose();
				LinePaint.Dispose();
			}
			LayoutManager = null;
			Style = null;
		}

		public bool IsTouched(float x, float y)
		{
			return TouchArea.Contains(x, y);
		}
	}
}
