/*
 * Base for read models that project a query of IN entities into OUT rows: subclasses implement
 * Get(query), and the static Get methods create a throwaway OUT to run that projection over
 * DataStore's query.
 */
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Interfaces;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Eclipse.Logbook.Data
{
	public abstract class DataModel<IN, OUT> : IDataModel<IN, OUT>
		where IN : class
        where OUT : DataModel<IN, OUT>, new()
	{
		public abstract IQueryable<OUT> Get (IQueryable<IN> query);

		public static IQueryable<OUT> Get()
		{
			var helper = new OUT ();
			return helper.Get(DataStore.Get<IN>());
		}

		public static OUT Get(int id)
		{
			// An entity type named Trip gives the column TripId.
			var idColumn = typeof (IN).Name + "Id";
            var fromResource = DataStore.Get<IN>().Where (idColumn, id);
			var helper = new OUT ();
			return helper.Get(fromResource).FirstOrDefault();
		}

		public virtual void Save()
		{
            throw new NotSupportedException();
		}
	}
}
