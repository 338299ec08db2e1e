/*
 * Contract for items that expose read-only Label and Name strings.
 */
namespace Eclipse.Logbook.Views.UiControls.ListAdapters
{
    public interface IHasLabel
    {
        string Label { get; }
        string Name {get; }
    }
}
