/*
 * Visibility scopes. Managing shares Office's value 1, so the two compare equal.
 */
namespace Eclipse.Logbook.Application.Models.Employments
{
    public enum VisibilityTypes
    {
        None = 0,
        Office = 1,
        Region = 2,
        Company = 3,
        Managing = Office,
    }
}
