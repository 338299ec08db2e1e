/*
 * Draws a tappable button labelled with a caption on the timeline. It is placed above the moment
 * bar at the column of StartTime, offset by LeftEdge. Its two paints are created lazily on first
 * use from the layout manager and style, so both must be set before the first draw or alpha
 * change. Draw works out the button rectangle, stores it in Bounds, and draws a black filled
 * rounded box with a white outline and white text. IsTouched tests points against that rectangle,
 * so it only works after at least one Draw.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Eclipse.Logbook.Core.View.DutyGridView;
using System;
using System.Linq;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
	public class TakeResponsibilityButtonDrawable : Drawable, IButtonDrawable
	{
		private Paint _linePaint;

		private Paint _backPaint;

		private bool visible = true;

		public TakeResponsibilityButtonDrawable(TimelineLayoutManager layoutManager, TimelineStyle style, string category, object tag, string caption, DateTime startTime, float leftEdge, Clicked onClicked)
		{
			LayoutManager = layoutManager;
			Style = style;
			Category = category;
			Tag = tag;
			Text = caption;
			StartTime = startTime;
			LeftEdge = leftEdge;
			OnClicked = onClicked;
		}

		public TimelineLayoutManager LayoutManager { get; set; }

		public TimelineStyle Style { get; set; }

		/// <summary>
		/// Built on first access. Its colour is later set to white in Draw, which keeps the
		/// existing alpha.
		/// </summary>
		private Paint LinePaint
		{
			get
			{
				if (_linePaint == null)
				{
					_linePaint = new Android.Graphics.Paint();
					_linePaint.AntiAlias = true;
					_linePaint.TextSize = LayoutManager.GetSmallTextSize();
					_linePaint.SetStyle(Android.Graphics.Paint.Style.Stroke);
					_linePaint.Color = new Color(Style.GetColor("Standard"));
				}
				return _linePaint;
			}
		}

		/// <summary>
		/// Built on first access, filled black. This is the button background.
		/// </summary>
		private Paint BackPaint
		{
			get
			{
				if (_backPaint == null)
				{
					_backPaint = new Android.Graphics.Paint();
					_backPaint.AntiAlias = true;
					_backPaint.TextSize = LayoutManager.GetSmallTextSize();
					_backPaint.SetStyle(Android.Graphics.Paint.Style.FillAndStroke);
					_backPaint.Color = Color.Black;
				}
				return _backPaint;
			}
		}

		public string Text { get; set; }

		public DateTime StartTime { get; set; }

		public string Category { get; set; }

		public object Tag { get; set; }

		public float LeftEdge { get; set; }

		/// <summary>
		/// Hides the base drawable bounds. It stays null until Draw has run.
		/// </summary>
		private RectF Bounds { get; set; }

		/// <summary>
		/// With no value assigned, this returns 0, the Android PixelFormat value for unknown.
		/// </summary>
		public override int Opacity { get; }

		public bool IsTouched(float x, float y)
		{
			return Bounds.Contains(x, y);
		}

		public override void Draw(Canvas canvas)
		{
			// Setting Color also replaces alpha with the colour's own alpha, so the current alpha
			// is saved and put back to keep Hide and Show working.
			int alpha = LinePaint.Alpha;
			LinePaint.Color = Color.White;
			LinePaint.Alpha = alpha;
			Rect rect = new Rect();
			LinePaint.GetTextBounds(Text, 0, Text.Length, rect);
			float num = (float)LayoutManager.TimestampToColumn(StartTime, LeftEdge);
			// For margin 2, text height 20 and moment bar top 300: top = 300 - 20 - 32 = 248.
			// Width is the text width plus 24.
			Bounds = new RectF(num, LayoutManager.GetMomentBarTop() - rect.Height() - LayoutManager.GetMargin() * 16, (float)num + rect.Width() + LayoutManager.GetMargin() * 12, (float)rect.Height() + LayoutManager.GetMargin() * 4);
			// Bottom is set from Top, so the box is the text height plus four margins tall (276 in
			// the example above).
			Bounds.Bottom = Bounds.Top + rect.Height() + LayoutManager.GetMargin() * 4;
			canvas.DrawRoundRect(Bounds, 3.5f, 3.5f, BackPaint);
			canvas.DrawRoundRect(Bounds, 3.5f, 3.5f, LinePaint);
			// The text starts six margins in from the left and its baseline sits three margins
			// above the bottom.
			canvas.DrawText(Text, Bounds.Left + LayoutManager.GetMargin() * 6, Bounds.Bottom - LayoutManager.GetMargin() * 3, LinePaint);
		}

		public override void SetAlpha(int alpha)
		{
			BackPaint.Alpha = alpha;
			LinePaint.Alpha = alpha;
		}

		public override void SetColorFilter(ColorFilter colorFilter)
		{
		}

		/// <summary>
		/// Show and Hide only change alpha; the Visible flag changes only through its setter.
		/// </summary>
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

		public Clicked OnClicked { get; set; }

		/// <summary>
		/// The paints may never have been created, so they are disposed with null checks.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
			if (disposing)
			{
				_backPaint?.Dispose();
				_linePaint?.Dispose();
			}
			LayoutManager = null;
			Style = null;
		}
	}
}
