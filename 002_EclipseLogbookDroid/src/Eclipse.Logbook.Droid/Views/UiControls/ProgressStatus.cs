/*
 * Three-state progress rating; Neutral, the first member, is the enum's default value.
 */
namespace Eclipse.Logbook.Views.UiControls
{
    public enum ProgressStatus
    {
        Neutral, Good, Bad
    }
}
