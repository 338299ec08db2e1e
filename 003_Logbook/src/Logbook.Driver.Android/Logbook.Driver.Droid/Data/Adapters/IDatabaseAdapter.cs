/*
 * Declares a disposable adapter whose reads, table creation and writes are all generic over the
 * entity type; Get, Delete and DeleteAll need a parameterless constructor (new()), while the other
 * operations accept any class.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Data.Adapters
{
    public interface IDatabaseAdapter : IDisposable
    {
        void Initialize();
        void Commit();
        IEnumerable<T> Get<T>()
            where T : class, new();
        Int32 Delete<T>(T entity)
            where T : class, new();
        Int32 CreateTable<T>()
            where T : class;
        Int32 DeleteAll<T>()
            where T : class, new();
        Int32 Insert<T>(T entity)
            where T : class;
        Int32 Update<T>(T entity)
            where T : class;
        Int32 Save<T>(T entity)
            where T : class;
    }
}
