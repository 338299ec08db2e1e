/*
 * A record that stores a line data check string and can compute one.
 */
namespace Eclipse.Logbook.Core.FmcsaTranslator.Domain
{
    public interface IHasLineDataCheck
    {
        string LineDataCheck { get; set; }

        string ToDataCheckValue();
    }
}
