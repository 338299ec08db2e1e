/*
 * Day statuses numbered from zero, so Empty is the default.
 */
namespace Eclipse.Logbook.Entities
{
    public enum DayStatusTypes
    {
        Empty,
        Late,
        OnFilePaper,
        OnFileElectronic
    }
}
