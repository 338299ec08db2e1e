using Android.Graphics;
using Eclipse.Logbook.Core.View.DutyGridView;
using Eclipse.Logbook.Types;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    /// <summary>
    /// Draws a duty change as a dot on the moment bar, in its duty status's colour.
    /// </summary>
    public static class DutyMomentArtist
    {
        public static void Draw(Canvas canvas, TimelineLayoutManager layoutManager, TimelineStyle style, double leftEdge, DutyMoment moment)
        {
            var paint = new Paint { AntiAlias = true, Color = style.ToColor(DutyStatusColors.NameOf(moment.DutyStatus)) };
            var x = (float)layoutManager.TimestampToColumn(moment.TimestampUtc, leftEdge);
            var y = layoutManager.Height - layoutManager.GetMomentBarHeightInPixels() / 2f;
            canvas.DrawCircle(x, y, layoutManager.GetUnSelectedMomentRadius(), paint);
        }
    }
}
