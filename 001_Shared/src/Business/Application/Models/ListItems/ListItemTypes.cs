/*
 * List item categories: Jurisdiction is 0 and Title is 1.
 */
namespace Eclipse.Logbook.Application.Models.ListItems
{
    public enum ListItemTypes
    {
        Jurisdiction= 0,
        Title = 1
    }
}
