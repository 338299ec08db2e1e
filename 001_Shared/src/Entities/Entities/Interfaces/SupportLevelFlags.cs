/*
 * Support levels as distinct powers of two, so they can be combined; for example, Two | Three
 * gives 6.
 */
namespace Eclipse.Logbook.Entities.Interfaces
{
    public enum SupportLevelFlags
    {
        None = 0,
        One = 1,
        Two = 2,
        Three = 4,
        Four = 8,
        Five = 16
    }
 
}
