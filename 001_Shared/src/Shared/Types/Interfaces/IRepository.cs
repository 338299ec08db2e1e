/*
 * Generic repository: insert, delete, fetch by integer id, and query all items or those matching a
 * predicate as IQueryable.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Eclipse.Logbook.Types.Interfaces
{
    public interface IRepository<T>
    {
        void Insert(T entity);
        void Delete(T entity);

        IQueryable<T> SearchFor(Expression<Func<T, bool>> predicate);

        IQueryable<T> GetAll();

        T GetById(int id);
    }
}
