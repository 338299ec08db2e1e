/*
 * Report layouts numbered from zero: Grid, Pie, Bar, Stacked.
 */
namespace Eclipse.Logbook.Reports.Core
{
    public enum ReportTypes
    {
        Grid,
        Pie,
        Bar,
        Stacked
    }
}
