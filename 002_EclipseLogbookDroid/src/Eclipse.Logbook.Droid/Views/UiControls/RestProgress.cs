/*
 * Shows the minutes of rest taken since RestStarted against the minutes to Target. Each setter
 * recomputes the bar and redraws it.
 */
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
        private DateTime target;
        private DateTime restStarted;
        private DateTime current;

        public RestProgress(Context context)
            : base(context)
        {
        }

        public RestProgress(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public DateTime Target
        {
            get { return target; }
            set { target = value; Refresh(); }
        }

        public DateTime RestStarted
        {
            get { return restStarted; }
            set { restStarted = value; Refresh(); }
        }

        public DateTime Current
        {
            get { return current; }
            set { current = value; Refresh(); }
        }

        public void Refresh()
        {
            // The range is in whole minutes and is at least 1: a rest started at 8:00 with a
            // target of 18:00 gives 600.
            Max = Math.Max(1, (int)(target - restStarted).TotalMinutes);
            // Elapsed minutes, clamped to 0..Max: at 12:30 this gives 270, before the start 0, and
            // after the target Max.
            Progress = Math.Max(0, Math.Min(Max, (int)(current - restStarted).TotalMinutes));
            Invalidate();
        }
    }
}
