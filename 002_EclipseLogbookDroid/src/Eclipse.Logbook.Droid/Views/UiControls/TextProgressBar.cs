/*
 * A ProgressBar that paints a centred text label over itself and carries a good, bad or neutral
 * status, which it exposes as custom drawable states. When XML attributes are present, they feed
 * the Text, TextColor, TextSize and Status properties. Each setter stores its value, pushes it
 * into the shared lazily built paint where relevant, and invalidates the view; Status also
 * refreshes the drawable state. OnDraw lets the base bar draw first and then centres the text over
 * it. OnMeasure sizes the view from the text height, padding and border.
 */
using System;

using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Text;

namespace Eclipse.Logbook.Views.UiControls
{
    public class TextProgressBar : ProgressBar
    {
        private Paint textPaint;
        /// <summary>
        /// Never null, because the Text setter turns null into an empty string; OnDraw and
        /// GetTextBounds depend on that.
        /// </summary>
        private string text = "";
        private Color textColor = Color.Black;
        private float textSize = 15;
        private ProgressStatus status;
        private const int BorderThicknessDip = 2;

        protected TextProgressBar(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public TextProgressBar(Context context)
            : base(context)
        {
        }

        public TextProgressBar(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SetAttrs(attrs);
        }

        public TextProgressBar(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            SetAttrs(attrs);
        }

        private void SetAttrs(IAttributeSet attrs)
        {
            if (attrs != null)
            {
                // When attributes are present, the fallbacks used here (white and 18) replace the
                // field defaults (black and 15).
                TypedArray arr = Context.ObtainStyledAttributes(attrs, Resource.Styleable.TextProgressBar, 0, 0);
                Text = arr.GetString(Resource.Styleable.TextProgressBar_text);
                TextColor = arr.GetColor(Resource.Styleable.TextProgressBar_textColor, (int)Color.White);
                TextSize = arr.GetDimension(Resource.Styleable.TextProgressBar_textSize, 18);
                Status =
                    (ProgressStatus)
                        arr.GetInteger(Resource.Styleable.TextProgressBar_status, (int)ProgressStatus.Bad);
                arr.Recycle();
            }
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                // A Max of zero is replaced with 100 so the bar has a usable range once text is
                // set.
                if (Max == 0)
                {
                    Max = 100;
                }
                Invalidate();
            }
        }

        public Color TextColor
        {
            get { return textColor; }
            set
            {
                textColor = value;
                TextPaint.Color = textColor;
                Invalidate();
            }
        }

        public float TextSize
        {
            get { return textSize; }
            set
            {
                textSize = value;
                TextPaint.TextSize = textSize;
                Invalidate();
            }
        }

        /// <summary>
        /// Created on first use because the TextColor and TextSize setters write into it, and they
        /// can run during construction through SetAttrs. It is built from the current colour and
        /// size fields.
        /// </summary>
        private Paint TextPaint
        {
            get
            {
                if (textPaint == null)
                {
                    textPaint = new TextPaint();
                    textPaint.AntiAlias = true;
                    textPaint.Color = TextColor;
                    textPaint.TextSize = TextSize;
                }

                return textPaint;
            }
        }

        public bool IsGood
        {
            get { return Status == ProgressStatus.Good; }
            // Clearing IsGood or IsBad falls back to Neutral, while clearing IsNeutral falls back
            // to Bad.
            set { Status = value ? ProgressStatus.Good : ProgressStatus.Neutral; }
        }

        public bool IsBad
        {
            get { return Status == ProgressStatus.Bad; }
            set { Status = value ? ProgressStatus.Bad : ProgressStatus.Neutral; }
        }

        public bool IsNeutral
        {
            get { return Status == ProgressStatus.Neutral; }
            set { Status = value ? ProgressStatus.Neutral : ProgressStatus.Bad; }
        }

        public ProgressStatus Status
        {
            get { return status; }
            set
            {
                status = value;
                RefreshDrawableState();
                Invalidate();
            }
        }

        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            // Reserves room for the custom state before merging it. Exactly one of the three
            // status states is merged, and any value outside the enum is shown as neutral.
            int[] drawableState = base.OnCreateDrawableState(extraSpace + 3);
            switch (Status)
            {
                case ProgressStatus.Neutral:
                    MergeDrawableStates(drawableState, TextProgressBar_IsNeutral);
                    break;
                case ProgressStatus.Good:
                    MergeDrawableStates(drawableState, TextProgressBar_IsGood);
                    break;
                case ProgressStatus.Bad:
                    MergeDrawableStates(drawableState, TextProgressBar_IsBad);
                    break;
                default:
                    MergeDrawableStates(drawableState, TextProgressBar_IsNeutral);
                    break;
            }
            return drawableState;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            Rect bounds = GetTextBounds();
            // Text bounds are relative to the baseline origin, so subtracting their centre centres
            // the glyphs. For example, a 200×40 view with bounds left 0, top -12, right 80, bottom
            // 0 gives x = 100 - 40 = 60 and a baseline y = 20 - (-6) = 26.
            var x = Width/2 - bounds.CenterX();
            var y = Height/2 - bounds.CenterY();
            canvas.DrawText(text, x, y, TextPaint);
        }

        protected Rect GetTextBounds()
        {
            var bounds = new Rect();
            TextPaint.GetTextBounds(Text, 0, Text.Length, bounds);
            return bounds;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            var measureWidthMode = MeasureSpec.GetMode(widthMeasureSpec);
            var measureWidth = MeasureSpec.GetSize(widthMeasureSpec);
            var measureHeightMode = MeasureSpec.GetMode(heightMeasureSpec);
            var measureHeight = MeasureSpec.GetSize(heightMeasureSpec);

            var textBounds = GetTextBounds();
            var dw = PaddingLeft + PaddingRight + SuggestedMinimumWidth + MeasureSpec.GetSize(BorderThicknessDip * 2);
            // The desired height is the text height plus vertical padding and border. The desired
            // width does not depend on the text.
            var dh = textBounds.Height() + PaddingBottom + PaddingTop + MeasureSpec.GetSize(BorderThicknessDip * 2);

            int width;
            // AtMost takes the smaller of the desired size and the available size, and Exactly
            // takes the parent's size. An unspecified width keeps the spec size, while an
            // unspecified height uses the desired height.
            switch (measureWidthMode)
            {
                case MeasureSpecMode.AtMost:
                    width = Math.Min(dw, measureWidth);
                    break;
                case MeasureSpecMode.Exactly:
                    width = measureWidth;
                    break;
                case MeasureSpecMode.Unspecified:
                default:
                    width = measureWidth;
                    break;
            }

            int height;
            switch (measureHeightMode)
            {
                case MeasureSpecMode.AtMost:
                    height = Math.Min(dh, measureHeight);
                    break;
                case MeasureSpecMode.Exactly:
                    height = measureHeight;
                    break;
                case MeasureSpecMode.Unspecified:
                default:
                    height = dh;
                    break;
            }

            SetMeasuredDimension(width, height);
        }

        /// <summary>
        /// Single-entry state arrays merged by OnCreateDrawableState. They name the app's custom
        /// attributes so a selector can match isGood, isBad or isNeutral.
        /// </summary>
        private static readonly int[] TextProgressBar_IsNeutral = { Resource.Attribute.isNeutral };
        private static readonly int[] TextProgressBar_IsBad = { Resource.Attribute.isBad };
        private static readonly int[] TextProgressBar_IsGood = { Resource.Attribute.isGood };
    }

}
