/*
 * Support tiers numbered from zero, with FirstContact at 0.
 */
namespace Eclipse.Logbook.Entities
{
    public enum SupportTiers
    {
         FirstContact,
         Normal,
         Supervisor,
         Programmers
    }
}
