/*
 * Declares an empty model class that holds no data.
 */
namespace Eclipse.Logbook.Mvc.Model
{
    public class ActivateScoutModel
    {
    }
}
