/*
 * Static facade over a data context. Every call invokes the Instance factory again and forwards to
 * the context it returns, so Instance must be assigned before any use.
 */
using Eclipse.Logbook.Interfaces;
using System;
using System.Linq.Expressions;
using System.Linq;

namespace Eclipse.Logbook.Data
{
	public static class DataStore
	{
		/// <summary>
		/// Whether Add and a later Save reach the same context depends on this factory returning
		/// the same instance each time.
		/// </summary>
		public static Func<IDataContext> Instance;

		public static IQueryable<T> Get<T>(Expression<Func<T, bool>> criteria)
		where T : class
		{
			var container = Instance ();
			// The criteria are composed onto the context's query, so they are evaluated wherever
			// that query is executed.
			return container.Query<T> ().Where (criteria);
		}

		public static IQueryable<T> Get<T>()
		where T : class
		{
			var container = Instance ();
			var queryable = container.Query<T> ();
			return queryable;
		}

		public static IQueryable Get(Type type)
		{
			var container = Instance ();
			var queryable = container.Query (type);
			return queryable;
		}

		public static string GetPrimaryKeyName(Type type)
		{
			var context = DataStore.Instance () as IDataContext;
			var key = context.GetPrimaryKey (type);
			return key;
		}

		public static TProperty Load<T,TProperty>(T entity, Expression<Func<T, TProperty>> property)
		where T : class
		where TProperty : class
		{
			var context = Instance () as IDataContext;
			var property1 = context.Load (entity, property);
			return property1;
		}

		/// <summary>
		/// Adds the entities in the order given and returns the first one, or null when called with
		/// none.
		/// </summary>
		public static T Add<T>(params T[] entities)
		where T : class
		{
			var context = Instance () as IDataContext;
			foreach (var entity in entities)
			{
				context.Add(entity);
			}
			return entities.FirstOrDefault ();
		}

		public static void Save()
		{
			var context = Instance () as IDataContext;
			context.Save ();
		}

		public static void Delete<T>(T entity)
		where T : class
		{
			var context = Instance () as IDataContext;
			context.Delete(entity);
		}

		public static T Attach<T>(T entity)
		where T : class
		{
			var context = Instance() as IDataContext;
			return context.Attach<T>(entity);
		}

		public static T Load<T>(int entityId) where T : class
		{
			return Instance ().Load<T> (entityId);
		}
	}
}
