/*
 * Filters a query of T for a given access type.
 */
using System.Linq;

namespace Eclipse.Logbook.Security
{
    public interface ISecurityPolicy<T>: IBaseSecurityPolicy
    {
        IQueryable<T> ApplySecurity(IQueryable<T> source, AccessTypes permissionType);
    }
}
