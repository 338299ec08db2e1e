/*
 * Comparison operators for conditions, numbered from zero with EqualTo first.
 */
namespace Eclipse.Logbook.OData
{
    public enum ConditionTypes
    {
        EqualTo,
        NotEqualTo,
        GreaterThan,
        LessThan,
        GreaterThanOrEqualTo,
        LessThanOrEqualTo
    }
}
