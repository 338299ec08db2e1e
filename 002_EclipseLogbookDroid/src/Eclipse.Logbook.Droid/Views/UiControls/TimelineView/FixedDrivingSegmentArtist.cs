using System;
using Android.Graphics;
using Eclipse.Logbook.Core.View.DutyGridView;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    /// <summary>
    /// Draws driving recorded by the ELD (which cannot be edited) as a band along the driving row.
    /// </summary>
    public static class FixedDrivingSegmentArtist
    {
        public static void Draw(Canvas canvas, TimelineLayoutManager layoutManager, TimelineStyle style, Color color, double leftEdge, DateTime start, DateTime end)
        {
            var paint = new Paint { AntiAlias = true, Color = color };
            var y = (float)layoutManager.GetRowCenter(layoutManager.DrivingRow);
            var half = layoutManager.GetDutyLineHeight();
            var left = (float)layoutManager.TimestampToColumn(start, leftEdge);
            var right = (float)layoutManager.TimestampToColumn(end, leftEdge);
            canvas.DrawRect(left, y - half, right, y + half, paint);
        }
    }
}
