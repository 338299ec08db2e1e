/*
 * Declares generic storage operations for any reference type: table creation, deletion, query,
 * insert and update, all but Query returning an int.
 */
using System;
using System.Collections.Generic;

namespace Eclipse.Logbook.Data.Adapters.FileSystem
{
    public interface ILogbookRepository
    {
        int CreateTable<T>() where T : class;

        int DeleteAll<T>() where T : class;

        List<T> Query<T>() where T : class;

        /// <summary>
        /// The filter is a Func delegate, not an expression tree, so matching runs as calls on T
        /// instances.
        /// </summary>
        int Delete<T>(Func<T, bool> query) where T : class;

        int Insert<T>(T entity) where T : class;

        int Update<T>(T entity) where T : class;
    }
}
