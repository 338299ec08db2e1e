/*
 * Multiday basis valued 7 and 8, the same values as MultidayBasis.
 */
namespace Eclipse.Logbook.Core.FmcsaTranslator.Domain
{
    public enum FmcsaMultidayBasis
    {
        SevenDay = 7,
        EightDay = 8
    }
}
