using System;
using Android.Content;
using Android.Util;

namespace Eclipse.Logbook.Views.UiControls
{
    /// <summary>
    /// A bar of a rest under way: empty when the rest started, full at its Target.
    /// </summary>
    public class RestProgress : TextProgressBar
    {
        public RestProgress(Context context)
            : base(context)
        {
        }

        public RestProgress(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public DateTime Target { get; set; }

        public DateTime RestStarted { get; set; }

        public DateTime Current { get; set; }

        public void Refresh()
        {
            Max = Math.Max(1, (int)(Target - RestStarted).TotalMinutes);
            Progress = Math.Max(0, Math.Min(Max, (int)(Current - RestStarted).TotalMinutes));
            Invalidate();
        }
    }
}
