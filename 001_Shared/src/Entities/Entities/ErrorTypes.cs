/*
 * Error source kinds numbered from zero, starting at Site.
 */
namespace Eclipse.Logbook.Entities
{
    public enum ErrorTypes
    {
        Site,
        Document,
        FluxRecord,
    }
}
