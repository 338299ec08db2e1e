/*
 * Flux owner kinds numbered from zero: None, Driver, Tractor.
 */
namespace Eclipse.Logbook.Types
{
    public enum FluxOwnerType
    {
        None,

        Driver,

        Tractor
    }
}
