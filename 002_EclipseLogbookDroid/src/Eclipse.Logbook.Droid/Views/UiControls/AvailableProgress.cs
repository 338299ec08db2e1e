/*
 * Shows the minutes left before ExpiresUtc as progress against Maximum. Each setter recomputes the
 * bar at once, so the three values can be set in any order.
 */
using System;
using Android.Content;
using Android.Util;

namespace Eclipse.Logbook.Views.UiControls
{
    /// <summary>
    /// A bar of the time left under an hours-of-service limit: full at Maximum, empty at ExpiresUtc.
    /// </summary>
    public class AvailableProgress : TextProgressBar
    {
        private TimeSpan maximum;
        private DateTime expiresUtc;
        private DateTime currentUtc;

        public AvailableProgress(Context context)
            : base(context)
        {
        }

        public AvailableProgress(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public TimeSpan Maximum
        {
            get { return maximum; }
            set { maximum = value; Refresh(); }
        }

        public DateTime ExpiresUtc
        {
            get { return expiresUtc; }
            set { expiresUtc = value; Refresh(); }
        }

        public DateTime CurrentUtc
        {
            get { return currentUtc; }
            set { currentUtc = value; Refresh(); }
        }

        private void Refresh()
        {
            // The bar works in whole minutes and is at least 1, so it never has a zero range; an
            // 11-hour Maximum gives 660.
            Max = Math.Max(1, (int)maximum.TotalMinutes);
            // Minutes left, clamped to 0..Max: an expiry 150 minutes after CurrentUtc gives 150,
            // and an expiry already past gives 0.
            Progress = Math.Max(0, Math.Min(Max, (int)(expiresUtc - currentUtc).TotalMinutes));
        }
    }
}
