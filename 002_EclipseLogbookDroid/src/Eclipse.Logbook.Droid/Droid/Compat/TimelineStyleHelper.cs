/*
 * Adds an extension that turns a named timeline style color into an Android Color.
 */
using Android.Graphics;
using Eclipse.Logbook.Core.View.DutyGridView;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    public static class TimelineStyleHelper
    {
        /// <summary>
        /// The value from GetColor goes unchanged into the Color constructor.
        /// </summary>
        public static Color ToColor(this TimelineStyle style, string name) => new Color(style.GetColor(name));
    }
}
