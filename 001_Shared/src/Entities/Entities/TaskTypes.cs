/*
 * Task kinds. EmploymentDay is the only member, at value 0.
 */
namespace Eclipse.Logbook.Entities
{
    public enum TaskTypes
    {
         EmploymentDay
    }
}
