/*
 * Keeps entities in process memory only, with one list of objects per entity type in a static
 * dictionary shared by every adapter instance. Initialize, Dispose and Commit do nothing and Load
 * always throws, so data lasts only as long as the process. Each data method takes the
 * dictionary's lock and creates a type's list the first time it is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Eclipse.Logbook.Data.Adapters
{
    public class MemoryDatabaseAdapter : IDatabaseAdapter
    {
        #region Operations
        public void Initialize()
        {
        }
        #endregion
        #region IDatabaseAdapter implementation
        public void Dispose()
        {
        }
        public void Commit()
        {
        }
        public T Load<T>(object primaryKey)
            where T : class, new()
        {            
            throw new NotSupportedException();
        }   
        public Int32 CreateTable<T>()
            where T : class
        {
            lock (Tables)
            {
                if (!Tables.ContainsKey(typeof(T)))
                    Tables.Add(typeof(T), new List<object>());
            }
            return 1;
        }
        public Int32 DeleteAll<T>()
            where T : class, new()
        {
            lock (Tables)
            {
                var collection = GetCollection<T>();
                // The count is read before clearing so the caller learns how many items were
                // removed; for example, three stored items return 3.
                var count = collection.Count;
                collection.Clear();
                return count;
            }
        }
        public Int32 Delete<T>(T entity)
            where T : class, new()
        {
            lock (Tables)
            {
                var collection = GetCollection<T>();
                if (collection.Contains(entity))
                {
                    collection.Remove(entity);
                    return 1;
                }
                return 0;
            }
        }
        public IEnumerable<T> Get<T>()
            where T : class, new()
        {
            lock (Tables)
            {
                // The result is a lazy cast over the live list, so items added after this call
                // still show up when it is enumerated.
                return GetCollection<T>().Cast<T>();
            }
        }
        public Int32 Insert<T>(T entity)
            where T : class
        {
            lock (Tables)
            {
                // Unlike Save, Insert has no Contains check, so inserting the same entity twice
                // stores it twice.
                GetCollection<T>().Add(entity);
                return 1;
            }
        }
        public Int32 Update<T>(T entity)
            where T : class
        {
            return Save(entity);
        }
        public Int32 Save<T>(T entity)
            where T : class
        {
            lock (Tables)
            {
                var collection = GetCollection<T>();
                // Contains uses the entity's Equals, so a stored item is never replaced; an equal
                // entity leaves the list unchanged and 1 is still returned, which Update relies on
                // too.
                if (!collection.Contains(entity))
                    collection.Add(entity);
                return 1;
            }
        }
        #endregion
        #region Properties
        static readonly Dictionary<Type, List<object>> Tables = new Dictionary<Type, List<object>>();
        static List<object> GetCollection<T>()
        {
            lock (Tables)
            {
                if (!Tables.ContainsKey(typeof(T)))
                    Tables.Add(typeof(T), new List<object>());
                return Tables[typeof(T)];
            }
        }
        #endregion
    }
}
