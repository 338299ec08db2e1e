/*
 * A small LINQ provider that turns queries into HTTP GETs. ODataClientContext<T> is the queryable
 * root, and each query operator wraps the growing expression in a new context that shares the same
 * ODataQueryProvider. Enumerating calls Execute, which walks the expression with
 * ODataExpressionVisitor, builds the base URL, data/, the entity name and the query string, and
 * fetches the result through LogbookWebClient.
 */
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.OData;
using Eclipse.Logbook.Web;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Eclipse.Logbook.Data
{
	public class ODataClientContext<T> : IOrderedQueryable<T>, IsODataClientContext
	{
		public ODataClientContext(LogbookWebClient client, string baseUrl)
		{
			this.Provider = new ODataQueryProvider(typeof (T), client, baseUrl);
			this.ElementType = typeof(T);
			// The root expression is a constant holding this context; operators build on top of
			// it.
			this.Expression = Expression.Constant(this);
		}

		public ODataClientContext(IQueryProvider provider, Expression expression)
		{
			this.Provider = provider;
			this.Expression = expression;
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			// Each enumeration sends a new request, and results are not cached.
			IEnumerable<T> result = Provider.Execute<IEnumerable<T>>(Expression);
			return result.GetEnumerator();
		}

		public IEnumerator GetEnumerator()
		{
			IEnumerable<T> result = Provider.Execute<IEnumerable<T>>(Expression);
			return result.GetEnumerator();
		}

		#region IOrderedQueryable<T> members

		public Type ElementType { get; private set; }
		public Expression Expression { get; private set; }
		public IQueryProvider Provider { get; private set; }

		#endregion
	}

	public class  ODataQueryProvider : IQueryProvider
	{
		public Type EntityType { get; set; }
		private LogbookWebClient Client { get; set; }
		private ODataClient ODataClient { get; set; }
		private string BaseUrl { get; set; }

		public ODataQueryProvider(Type type, LogbookWebClient client, string baseUrl = "http://service.example/")
		{
			this.EntityType = type;
			this.BaseUrl = baseUrl;
			this.Client = client;
			this.ODataClient = new ODataClient (Client);
		}

		public IQueryable CreateQuery(Expression expression)
		{
			// The non-generic path types its results as object.
			return new ODataClientContext<object> (this, expression);
		}

		public IQueryable<T> CreateQuery<T>(Expression expression)
		{
			return new ODataClientContext<T>(this, expression);
		}

		public T Execute<T>(Expression expression)
		{
			var visitor = new ODataExpressionVisitor();
			visitor.Visit(expression);

            // The provider is shared, so EntityType stays the root T even after a projection
            // changes the element type; for a root of Trip the path is always BaseUrl, then
            // data/Trip, then the query string.
            var url = BaseUrl + "data/" + EntityType.Name + visitor.GetQueryString();
			var result = this.Client.Get<T>(url);

			// A null response for a collection type becomes an empty List of the item type found
			// by GetGenericType, so enumeration yields nothing instead of throwing on null.
			if (result == null && typeof (IEnumerable).IsAssignableFrom (typeof (T)))
			{
				var itemType = typeof (T).GetGenericType ();
				result = (T)Activator.CreateInstance (typeof (List<>).MakeGenericType (itemType));
			}

			return result;
		}

		public object Execute(Expression expression)
		{
			var visitor = new ODataExpressionVisitor();
			visitor.Visit(expression);
			// Requests BaseUrl plus the query string only, without data/ or the entity name.
			return this.Client.Get(BaseUrl + visitor.GetQueryString());
		}
	}
}
