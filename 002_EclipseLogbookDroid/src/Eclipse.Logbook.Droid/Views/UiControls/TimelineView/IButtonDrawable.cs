/*
 * Contract for a clickable element painted onto an Android Canvas; callers hit-test touch
 * coordinates with IsTouched, then invoke the parameterless Clicked delegate held in OnClicked.
 */
using Android.Graphics;

namespace Eclipse.Logbook.Views.UiControls.TimelineView
{
    public delegate void Clicked();

    public interface IButtonDrawable
    {
        string Category { get; set; }
        object Tag { get; set; }
        float LeftEdge { get; set; }
        bool IsTouched(float x, float y);
        void Draw(Canvas canvas);
        Clicked OnClicked { get; set; }
        void Show();
        void Hide();
        bool Visible { get; set; }
    }
}
