using Android.Graphics;
using Eclipse.Logbook.Core.View.DutyGridView;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    /// <summary>
    /// Draws a stretch of one duty status as a line along its row, in the status's colour, and the drop to the next.
    /// </summary>
    public static class DutyStatusSegmentArtist
    {
        public static void Draw(Canvas canvas, TimelineLayoutManager layoutManager, TimelineStyle style, double leftEdge, DutySegment segment)
        {
            if (!segment.IsVisible || segment.DutyStatus < 1 || segment.DutyStatus > 4)
                return;
            var paint = new Paint { AntiAlias = true, Color = style.ToColor(DutyStatusColors.NameOf(segment.DutyStatus)) };
            var y = (float)layoutManager.GetRowCenter(segment.DutyStatus);
            var half = layoutManager.GetDutyLineHeight() / 2f;
            var left = (float)layoutManager.TimestampToColumn(segment.Start, leftEdge);
            var right = (float)layoutManager.TimestampToColumn(segment.Finish, leftEdge);
            canvas.DrawRect(left, y - half, right, y + half, paint);
        }
    }

    /// <summary>
    /// The timeline colour of each duty status (1 off duty, 2 sleeper, 3 driving, 4 on duty).
    /// </summary>
    internal static class DutyStatusColors
    {
        public static string NameOf(int dutyStatus)
        {
            switch (dutyStatus)
            {
                case 1: return "OffDuty";
                case 2: return "Sleeper";
                case 3: return "Driving";
                case 4: return "OnDuty";
            }
            return "Standard";
        }
    }
}
