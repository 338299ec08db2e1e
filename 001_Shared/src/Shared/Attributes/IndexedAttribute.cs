using System;

namespace Eclipse.Logbook.Attributes
{
    /// <summary>
    /// A column the store keeps an index on.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class IndexedAttribute : Attribute
    {
    }
}
