/*
 * Analytic measures numbered from zero, starting with Views.
 */
namespace Eclipse.Logbook.Enumerations
{
    public enum AnalyticTypes
    {
        Views,
        MonthlyViews,
        AnnualViews,
        Visits
    }
}
