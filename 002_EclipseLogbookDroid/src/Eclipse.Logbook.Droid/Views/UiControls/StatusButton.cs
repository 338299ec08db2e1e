/*
 * A Button that exposes two custom drawable states, dimmed and checked, so that a state-list
 * background or text colour can react to them. The values come from XML attributes in the
 * attribute-set constructors, or from the two properties later. Each property setter calls
 * RefreshDrawableState, which makes Android call OnCreateDrawableState and merge the matching
 * custom state.
 */
using System;

using Android.Content;
using Android.Util;
using Android.Widget;

namespace Eclipse.Logbook.Views.UiControls
{
    public class StatusButton : Button
    {
        private bool isDimmed;
        private bool isChecked;

        protected StatusButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public StatusButton(Context context)
            : base(context)
        {
        }

        public StatusButton(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            SetAttrs(attrs);
        }

        public StatusButton(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            SetAttrs(attrs);
        }

        private void SetAttrs(IAttributeSet attrs)
        {
            if (attrs != null)
            {
                // The TypedArray must be recycled after reading, as done below. Both flags default
                // to false when the attribute is absent.
                var arr = Context.ObtainStyledAttributes(attrs, Resource.Styleable.statusbutton, 0, 0);
                IsDimmed = arr.GetBoolean(Resource.Styleable.statusbutton_state_dimmed, false);
                IsChecked = arr.GetBoolean(Resource.Styleable.statusbutton_state_checked, false);
                arr.Recycle();
            }
        }

        public bool IsDimmed
        {
            get { return isDimmed; }
            set
            {
                isDimmed = value;
                RefreshDrawableState();
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RefreshDrawableState();
            }
        }

        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            // Asks for extra slots beyond the caller's request so the custom state can be merged
            // into the array. Checked takes priority: a button that is both checked and dimmed
            // reports only the checked state.
            int[] drawableState = base.OnCreateDrawableState(extraSpace + 2);
            if (IsChecked)
                MergeDrawableStates(drawableState, StatusButton_Checked);
            else if (IsDimmed)
                MergeDrawableStates(drawableState, StatusButton_Dimmed);
            return drawableState;
        }

        private static readonly int[] StatusButton_Dimmed = { Resource.Attribute.state_dimmed };
        private static readonly int[] StatusButton_Checked = { Resource.Attribute.state_checked };
    }
}
