/*
 * IDataContext backed by the web client. Reads go through ODataClientContext queries. Save posts
 * each held entity to /data/ plus its type name and replaces the held list with the replies. Every
 * other write, load and key lookup throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eclipse.Logbook.Interfaces;
using System.Linq.Expressions;
using Newtonsoft.Json;
using Eclipse.Logbook.OData;
using Eclipse.Logbook.Web;
using System.Reflection;

namespace Eclipse.Logbook.Data
{
	public class WebClientDataContext : IDataContext
	{
		public WebClientDataContext (string baseUrl, LogbookWebClient client)
		{
			BaseUrl = baseUrl;
			Client = client;
			ODataClient = new ODataClient (client);
			Entities = new List<object> ();
		}

		private List<object> Entities { get; set; }
		private ODataClient ODataClient { get; set; }
		private string BaseUrl { get; set; }
		private LogbookWebClient Client { get; set; }

		public void Dispose ()
		{
		}

		public string GetPrimaryKey (Type type)
		{
			throw new NotSupportedException ();
		}

		public void Save ()
		{
			var result = new List<object> ();
			foreach (var item in Entities)
			{
				// Posts follow the list order; if a Post throws, Entities keeps the old list,
				// since it is replaced only after every post succeeds.
				var savedItem = Client.Post ("/data/" + item.GetType().Name, item);
				result.Add (savedItem);
			}

			Entities = result;
		}

		public void Delete<T> (T entity) where T : class
		{
			throw new NotSupportedException ();
		}

		public IQueryable Query (Type type)
		{
			// Finds the generic Query<T> by reflection and closes it over the given type, so
			// Query(typeof(Trip)) returns Query<Trip>(); First throws if no generic method named
			// Query exists.
			var method =
				GetType ().GetRuntimeMethods ().
					First (each => each.IsGenericMethod && each.Name == "Query");
			return (IQueryable)method.MakeGenericMethod (type).Invoke (this, null);
		}

		public IQueryable<T> Query<T> () where T : class
		{
			// Each call builds a fresh root context with its own provider and ODataClient.
			return new ODataClientContext<T> (Client, BaseUrl);
		}

		public T Add<T> (T entity) where T : class
		{
			throw new NotSupportedException ();
		}

		public T AddOrUpdate<T> (T entity, Expression<Func<T, object>> expression) where T : class
		{
			throw new NotSupportedException ();
		}

		public T Attach<T> (T entity) where T : class
		{
			throw new NotSupportedException ();
		}

		public T Load<T> (int entityId) where T : class
		{
			throw new NotSupportedException ();
		}

		public TProperty Load<T, TProperty> (T entity, Expression<Func<T, TProperty>> property)
			where T : class where TProperty : class
		{
			throw new NotSupportedException ();
		}
	}
}
