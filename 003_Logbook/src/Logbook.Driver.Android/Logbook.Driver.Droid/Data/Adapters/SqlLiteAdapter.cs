/*
 * Passes each IDatabaseAdapter call straight to the SQLite connection given to the constructor.
 * Only Save adds logic: it chooses Insert or Update through IsNew, which inspects the property
 * marked with PrimaryKeyAttribute. Initialize and Commit do nothing, and Dispose drops the
 * connection reference without closing it, so the connection's owner has to close it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using System.Reflection;

namespace Eclipse.Logbook.Data.Adapters
{
    public class SqlLiteAdapter : IDatabaseAdapter
    {
        #region Propeties
        SQLiteConnection Connection { get; set; }
        #endregion
        #region Lifecycle
        public SqlLiteAdapter(SQLiteConnection connection)
        {
            Connection = connection;
        }
        #endregion

        #region IDatabaseAdapter implementation
        public void Initialize()
        {
        }
        
        public void Dispose()
        {
            Connection = null;
        }
        public void Commit()
        {
        }
        public IEnumerable<T> Get<T>()
            where T : class, new()
        {
            return Connection.Table<T>();
        }
        public Int32 Delete<T>(T entity)
            where T : class, new()
        {
            return Connection.Delete(entity);
        }
        public Int32 CreateTable<T>()
            where T : class
        {
            return (Int32)Connection.CreateTable<T>();
        }
        public Int32 DeleteAll<T>()
            where T : class, new()
        {
            return Connection.DeleteAll<T>();
        }
        public Int32 Insert<T>(T entity)
            where T : class
        {
            return Connection.Insert(entity);
        }
        public Int32 Update<T>(T entity)
            where T : class
        {
            return Connection.Update(entity);
        }
        public Int32 Save<T>(T entity)
            where T : class
        {
            // For example, an int key of 0 counts as new and is inserted, while a key of 5 is
            // updated.
            return IsNew(entity) ? Insert(entity) : Update(entity);
        }
        public T Load<T>(Object primaryKey)
            where T : class, new()
        {
            return Connection.Find<T>(primaryKey);
        }
        #endregion
        #region Properties
        bool IsNew<T>(T entity)
            where T : class
        {
            var properties = entity.GetType().GetProperties();
            foreach (var property in properties)
            {
                // Only the first property carrying PrimaryKeyAttribute is checked; the method
                // returns as soon as it finds one.
                if (property.GetCustomAttributes(typeof(PrimaryKeyAttribute), true).FirstOrDefault() == null)
                {
                    continue;
                }
                var value = property.GetValue(entity);
                if (property.PropertyType.IsValueType)
                {
                    var defaultValue = Activator.CreateInstance(property.PropertyType);
                    // A value-type key is new when it equals its type's default, such as 0 for
                    // Int32 or Guid.Empty for Guid.
                    return value.Equals(defaultValue);
                }
                return value == null;
            }
            // With no key property the entity counts as new, so Save always inserts it.
            return true;
        }
        #endregion
    }
}
