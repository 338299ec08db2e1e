using System;
using System.Linq;
using System.Linq.Expressions;
using Eclipse.Logbook.Security;

namespace Eclipse.Logbook.Extensions
{
    public static class QueryableExtensions
    {
        /// <summary>
        /// Narrows the query by the entity's own security policy (ISecurityPolicy) for the current session.
        /// </summary>
        public static IQueryable<T> WithSecurity<T>(this IQueryable<T> query, AccessTypes permissionType)
        {
            var policy = Activator.CreateInstance(typeof(T)) as ISecurityPolicy<T>;
            return policy == null ? query : policy.ApplySecurity(query, permissionType);
        }

        /// <summary>
        /// The rows whose column (a property name) equals the value.
        /// </summary>
        public static IQueryable<T> Where<T>(this IQueryable<T> query, string column, object value)
        {
            var each = Expression.Parameter(typeof(T), "each");
            var property = Expression.Property(each, column);
            var constant = Expression.Constant(value == null ? null : Convert.ChangeType(value, Nullable.GetUnderlyingType(property.Type) ?? property.Type), property.Type);
            return query.Where(Expression.Lambda<Func<T, bool>>(Expression.Equal(property, constant), each));
        }

        /// <summary>
        /// The item type of a generic type such as IEnumerable&lt;T&gt;.
        /// </summary>
        public static Type GetGenericType(this Type type)
        {
            return type.GetGenericArguments().First();
        }
    }
}
