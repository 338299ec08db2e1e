/*
 * Soft deletion for IsDeletable entities: Invalidate stamps ValidUntil with the current UTC time,
 * and WithValid and GetValid keep items whose ValidUntil is null or not yet past.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Eclipse.Logbook.Entities.Interfaces
{
	public static class IsDeletableExtensions
	{
		public static void Invalidate(this IsDeletable entity)
		{
			entity.ValidUntil = DateTime.UtcNow;
		}

		public static IQueryable<T> WithValid<T>(this IQueryable<T> queryable) where T : class, IsDeletable
		{
			// The check is >=, so an item whose ValidUntil equals the current time still passes.
			return queryable.Where (each =>
				each.ValidUntil == null ||
				each.ValidUntil >= DateTime.UtcNow);
		}

		public static List<T> GetValid<T>(this List<T> queryable) where T : class, IsDeletable
		{
			return queryable.Where (each =>
				(each.ValidUntil == null ||
				each.ValidUntil >= DateTime.UtcNow)).ToList();
		}
	}
}
