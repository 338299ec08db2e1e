/*
 * Base for stored entities, with static lookups that hide rows whose ValidUntil has passed, and a
 * Delete that removes through DataStore and then raises a Deleted event.
 */
using Eclipse.Logbook.Data;
using Eclipse.Logbook.Entities.Interfaces;
using Eclipse.Logbook.Extensions;
using Eclipse.Logbook.Security;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Eclipse.Logbook.Entities
{
	public abstract class BaseEntity<T> : IsDeletable, ISecurityPolicy<T> where T : class, IsDeletable
	{
		public static IQueryable<T> Get(int id)
		{
			string key = DataStore.GetPrimaryKeyName(typeof(T));

			// The key column is found by name at runtime, so this works for any T without a typed
			// id property.
			return DataStore.Get<T>().Where(key, id).Where(each => each.ValidUntil == null || each.ValidUntil > DateTime.UtcNow);
		}

		public static IQueryable<T> Get()
		{
			return DataStore.Get<T>().Where(each => each.ValidUntil == null || each.ValidUntil > DateTime.UtcNow);
		}

		public virtual IQueryable<T> ApplySecurity(IQueryable<T> source, AccessTypes permissionType)
		{
			return source;
		}

		public virtual void Delete()
		{
			DataStore.Delete(this);

			if (Deleted != null) Deleted(this as T);
		}

		public DateTime? ValidUntil { get; set; }

		/// <summary>
		/// Static in a generic class, so each entity type T has its own Deleted event.
		/// </summary>
		public static event Action<T> Deleted;
	}
}
