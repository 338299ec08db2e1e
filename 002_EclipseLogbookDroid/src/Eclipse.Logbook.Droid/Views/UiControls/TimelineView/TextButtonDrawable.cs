/*
 * Draws a text-only timeline button. Its Value text is drawn at X, Y, and the same point is the
 * top-left corner of a Width by Height touch rectangle. Colours are read from the style on every
 * Draw. Draw also sets the drawable bounds and TouchArea, and IsTouched tests against them. Alpha
 * is remembered in a field, so Show restores the last non-zero alpha instead of always using full
 * opacity. GetWidth reports the text width at the paint's current size.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Eclipse.Logbook.Core.View.DutyGridView;
using System;
using System.Linq;
using System.Runtime;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
	internal class TextButtonDrawable : Drawable, IButtonDrawable
	{
		private Paint BoxPaint;

		private Paint LinePaint;

		private Color HighlightColor;

		private Color StandardColor;

		private Color BrightColor;

		/// <summary>
		/// Last alpha passed to SetAlpha. Show reuses it unless it is 0, in which case it uses 255.
		/// </summary>
		private int Alpha;

		public TimelineLayoutManager LayoutManager { get; set; }

		public TimelineStyle Style { get; set; }

		public RectF TouchArea { get; set; }

		public Clicked OnClicked { get; set; }

		public string Category { get; set; }

		public object Tag { get; set; }

		public string Value { get; set; }

		/// <summary>
		/// Stored only. Draw uses the layout manager's default text size set in the constructor.
		/// </summary>
		public float FontHeight { get; set; }

		public float X { get; set; }

		public float Y { get; set; }

		public float Width { get; set; }

		public float Height { get; set; }

		public bool FixedPosition { get; set; }

		public float LeftEdge { get; set; }

		/// <summary>
		/// When true, Draw sets a zero-size touch area, so IsTouched returns false for every point.
		/// </summary>
		public bool NoTouchArea { get; set; }

		private bool visible = true;

		public TextButtonDrawable(TimelineLayoutManager layoutManager, TimelineStyle style, string value, float fontHeight, float x, float y, float width, float height, bool fixedPosition, string category, Clicked onClicked)
		{
			LayoutManager = layoutManager;
			Style = style;
			Value = value;
			FontHeight = fontHeight;
			OnClicked = onClicked;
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
			LinePaint = new Android.Graphics.Paint();
			LinePaint.AntiAlias = true;
			LinePaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
			LinePaint.Color = BrightColor;
			// The text size is the layout's default size. GetWidth and Draw both measure with it.
			LinePaint.TextSize = LayoutManager.GetDefaultTextSize();
		}

		/// <summary>
		/// Scales the text size so the text spans desiredWidth. It measures at 48 and scales in
		/// proportion. If the text is 240 pixels wide at 48 and the desired width is 120, the size
		/// becomes 24. The text must measure wider than zero.
		/// </summary>
		private void SetTextSizeForWidth(Android.Graphics.Paint paint, float desiredWidth, string text)
		{
			float num = 48f;
			paint.TextSize = num;
			Rect rect = new Rect();
			paint.GetTextBounds(text, 0, text.Length, rect);
			float num2 = num * desiredWidth / rect.Width();
			paint.TextSize = num2;
		}

		public override void Draw(Canvas canvas)
		{
			BoxPaint.Color = new Color(Style.GetColor("Bright"));
			LinePaint.Color = new Color(Style.GetColor("Standard"));
			HighlightColor = new Color(Style.GetColor("Highlight"));
			StandardColor = new Color(Style.GetColor("Standard"));
			BrightColor = new Color(Style.GetColor("Bright"));
			BoxPaint.Color = BrightColor;
			LinePaint.Color = StandardColor;
			// Re-applies the visibility flag, so alpha is reset to the remembered value or 0
			// before drawing.
			Visible = visible;
			RectF rectF = new RectF();
			rectF.Left = X;
			rectF.Top = Y;
			rectF.Right = rectF.Left + Width;
			rectF.Bottom = rectF.Top + Height;
			// Y is the text baseline, while the touch rectangle below starts at Y and extends down
			// by Height.
			canvas.DrawText(Value, X, Y, LinePaint);
			base.Bounds = new Rect((int)rectF.Left, (int)rectF.Top, (int)rectF.Right, (int)rectF.Bottom);
			if (NoTouchArea)
			{
				TouchArea = new RectF(0f, 0f, 0f, 0f);
			}
			else
			{
				TouchArea = rectF;
			}
		}

		public override int Opacity => -1;

		public void Show()
		{
			visible = true;
			// After SetAlpha(128), Show keeps 128. After Hide, Alpha is 0, so Show goes back to
			// 255.
			SetAlpha(Alpha == 0 ? 255 : Alpha);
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
			Alpha = alpha;
			BoxPaint.Alpha = alpha;
			LinePaint.Alpha = alpha;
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
			}
			LayoutManager = null;
			Style = null;
		}

		public float GetWidth()
		{
			// Measured with LinePaint's current text size, which is the default text size unless
			// it has been changed.
			return LinePaint.MeasureText(Value);
		}

		public bool IsTouched(float x, float y)
		{
			return TouchArea.Contains(x, y);
		}
	}
}
