/*
 * Data store contract. It queries by runtime type or by generic type, and adds, attaches, upserts
 * by a key expression, deletes and loads entities or a single navigation property, with Save as a
 * separate call. It is IDisposable, so each instance should be disposed once it is no longer
 * needed.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Eclipse.Logbook.Interfaces
{
    public interface IDataContext: IDisposable
    {
        string GetPrimaryKey(Type type);

        void Save();

        void Delete<T>(T entity) where T : class;

        IQueryable Query(Type type);

        IQueryable<T> Query<T>() where T : class;

        T Add<T>(T entity) where T : class;

        T AddOrUpdate<T>(T entity, Expression<Func<T,object>> expression) where T : class;

        T Attach<T>(T entity) where T : class;
        T Load<T>(int entityId) where T:class;
        TProperty Load<T, TProperty>(T entity, Expression<Func<T, TProperty>> property) where T : class where TProperty : class;
    }
}
