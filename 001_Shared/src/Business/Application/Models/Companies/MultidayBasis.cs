/*
 * Multiday basis options with the values 7 and 8.
 */
namespace Eclipse.Logbook.Application.Models.Companies
{
    public enum MultidayBasis
    {
        SevenDay = 7,
        EightDay = 8
    }
}
