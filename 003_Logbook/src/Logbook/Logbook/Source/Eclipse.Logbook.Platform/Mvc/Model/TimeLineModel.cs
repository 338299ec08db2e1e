/*
 * Declares a model type whose only member is an empty constructor.
 */
namespace Eclipse.Logbook.Mvc.Model
{
    public class TimelineModel
    {
        public TimelineModel()
        {
        }
    }
}
