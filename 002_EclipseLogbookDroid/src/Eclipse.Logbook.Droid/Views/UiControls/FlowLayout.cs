/*
 * Places children one after another along the flow direction and starts a new line when the next
 * child would pass the available length. OnMeasure and OnLayout walk the children with the same
 * wrapping rule, so the measured size matches where the children end up. Changing the rule in one
 * method without the other would misplace children. Orientation and spacings come from XML
 * attributes or the properties, and both passes read them afresh each time.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Eclipse.Logbook.Views.UiControls
{
    /// <summary>
    /// Lays its children out in a row that wraps to the next line (or in a column that wraps, when vertical).
    /// </summary>
    public class FlowLayout : ViewGroup
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public FlowLayout(Context context)
            : base(context)
        {
        }

        public FlowLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            // The styled attributes are read only once. Unset attributes give 0 spacing and
            // Horizontal flow, and Recycle hands the array back, so it must not be read
            // afterwards.
            var arr = context.ObtainStyledAttributes(attrs, Resource.Styleable.FlowLayout, 0, 0);
            HorizontalSpacing = arr.GetDimensionPixelSize(Resource.Styleable.FlowLayout_horizontalSpacing, 0);
            VerticalSpacing = arr.GetDimensionPixelSize(Resource.Styleable.FlowLayout_verticalSpacing, 0);
            FlowOrientation = arr.GetInt(Resource.Styleable.FlowLayout_flowOrientation, Horizontal);
            arr.Recycle();
        }

        public int FlowOrientation { get; set; }

        public int HorizontalSpacing { get; set; }

        public int VerticalSpacing { get; set; }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var size = MeasureSpec.GetSize(FlowOrientation == Vertical ? heightMeasureSpec : widthMeasureSpec);
            // With an unspecified spec there is no limit, so all children stay on one line.
            var limit = MeasureSpec.GetMode(FlowOrientation == Vertical ? heightMeasureSpec : widthMeasureSpec) == MeasureSpecMode.Unspecified ? int.MaxValue : size;
            int along = 0, across = 0, lineThickness = 0, longest = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                // Each child is measured at its natural size, with no constraint from this layout.
                child.Measure(MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                int length = FlowOrientation == Vertical ? child.MeasuredHeight : child.MeasuredWidth;
                int thickness = FlowOrientation == Vertical ? child.MeasuredWidth : child.MeasuredHeight;
                // A line wraps only when it already holds a child, so a child longer than the
                // limit sits alone on its own line instead of leaving an empty one.
                if (along > 0 && along + length > limit)
                {
                    across += lineThickness + (FlowOrientation == Vertical ? HorizontalSpacing : VerticalSpacing);
                    along = 0;
                    lineThickness = 0;
                }
                // The running length includes the spacing after each child, trailing spacing too.
                // With limit 100, 40-pixel children and spacing 10, two children fit on a line
                // (50, then 100), and the third wraps because 100 + 40 > 100.
                along += length + (FlowOrientation == Vertical ? VerticalSpacing : HorizontalSpacing);
                lineThickness = Math.Max(lineThickness, thickness);
                longest = Math.Max(longest, along);
            }
            // The last line's thickness is added here, because the loop adds a line's thickness
            // only when the next line starts.
            across += lineThickness;
            if (FlowOrientation == Vertical)
                SetMeasuredDimension(ResolveSize(across, widthMeasureSpec), ResolveSize(longest, heightMeasureSpec));
            else
                SetMeasuredDimension(ResolveSize(longest, widthMeasureSpec), ResolveSize(across, heightMeasureSpec));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // The limit is the laid-out length, and positions are relative to this view with no
            // padding offset.
            var limit = FlowOrientation == Vertical ? b - t : r - l;
            int along = 0, across = 0, lineThickness = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                    continue;
                int length = FlowOrientation == Vertical ? child.MeasuredHeight : child.MeasuredWidth;
                int thickness = FlowOrientation == Vertical ? child.MeasuredWidth : child.MeasuredHeight;
                if (along > 0 && along + length > limit)
                {
                    across += lineThickness + (FlowOrientation == Vertical ? HorizontalSpacing : VerticalSpacing);
                    along = 0;
                    lineThickness = 0;
                }
                if (FlowOrientation == Vertical)
                    child.Layout(across, along, across + child.MeasuredWidth, along + child.MeasuredHeight);
                else
                    child.Layout(along, across, along + child.MeasuredWidth, across + child.MeasuredHeight);
                along += length + (FlowOrientation == Vertical ? VerticalSpacing : HorizontalSpacing);
                lineThickness = Math.Max(lineThickness, thickness);
            }
        }
    }
}
