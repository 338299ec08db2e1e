using System;
using System.Collections.Generic;
using Eclipse.Logbook.Data.Adapters;

namespace Eclipse.Logbook.Data.Repositories
{
	/// <summary>
	/// Most repositories' only responsibility is applying filters to returned objects of Get<T>() and exposing them as lists. Effectively, these repositories connect to database tables.
	/// Generally, if an object is to be modified, it should be handled within this repository
	/// that's specified by that object's table.
	/// </summary>
	public class BaseRepository : IDisposable
	{
		/// <summary>
		/// Every helper below forwards straight to this adapter and returns its row count.
		/// </summary>
		public BaseRepository(IDatabaseAdapter adapter)
		{
			Adapter = adapter;
		}

		public void Initialize()
		{
			Adapter.Initialize();
		}

		/// <summary>
		/// Minimum possible date to represent a null date.
		/// </summary>
		public static DateTime MinDate => DateTime.Parse("1980-01-01");

		/// <summary>
		/// Maximum possible date to represent a null date.
		/// </summary>
		public static DateTime MaxDate => DateTime.Parse("2899-12-12");

		/// <summary>
		/// Cross-platform interface for one-off database operations.
		/// </summary>
		private IDatabaseAdapter Adapter { get; set; }

		/// <summary>
		/// Once disposed, the adapter is null, so any later call on this repository throws
		/// NullReferenceException.
		/// </summary>
		public void Dispose()
		{
			Adapter = null;
		}

		protected IEnumerable<T> Get<T>() where T : class, new()
		{
			return Adapter.Get<T>();
		}

		protected int Delete<T>(T entity) where T : class, new()
		{
			return Adapter.Delete<T>(entity);
		}

		protected int DeleteAll<T>() where T : class, new()
		{
			return Adapter.DeleteAll<T>();
		}

		protected int Insert<T>(T entity) where T : class
		{
			return Adapter.Insert<T>(entity);
		}

		protected int Update<T>(T entity) where T : class
		{
			return Adapter.Update<T>(entity);
		}

		protected int Save<T>(T entity) where T : class
		{
			return Adapter.Save<T>(entity);
		}
	}
}
