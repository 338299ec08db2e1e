/*
 * Describes one entity's primary key: whether it has one, its property, its value as text, and
 * whether the entity is new.
 */
using System.Reflection;

namespace Eclipse.Logbook.Data
{
    public class EntityState
    {
        public bool HasPrimaryKey { get; set; }
        public PropertyInfo PrimaryKeyProperty { get; set; }
        public string PrimaryKeyValue { get; set; }
        public bool IsNew { get; set; }
    }
}
