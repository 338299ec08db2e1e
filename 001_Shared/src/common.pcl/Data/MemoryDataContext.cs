using Eclipse.Logbook.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Eclipse.Logbook.Data
{
	/// <summary>
	/// An IDataContext over lists in memory: LINQ to objects, keys numbered on Add, foreign keys (XId) taken from references (X).
	/// </summary>
	public class MemoryDataContext : IDataContext
	{
		private readonly Dictionary<Type, IList> tables = new Dictionary<Type, IList>();

		public void Dispose()
		{
		}

		public string GetPrimaryKey(Type type)
		{
			return type.GetRuntimeProperty(type.Name + "Id") != null ? type.Name + "Id" : "Id";
		}

		public void Save()
		{
			foreach (var entity in tables.Values.SelectMany(each => each.Cast<object>()).ToList())
			{
				SetForeignKeys(entity);
			}
		}

		public void Delete<T>(T entity) where T : class
		{
			Table(entity.GetType()).Remove(entity);
		}

		public IQueryable Query(Type type)
		{
			return Table(type).AsQueryable();
		}

		public IQueryable<T> Query<T>() where T : class
		{
			return ((List<T>)Table(typeof(T))).AsQueryable();
		}

		public T Add<T>(T entity) where T : class
		{
			var table = Table(entity.GetType());
			if (table.Contains(entity))
			{
				return entity;
			}

			var key = entity.GetType().GetRuntimeProperty(GetPrimaryKey(entity.GetType()));
			if (key != null && key.PropertyType == typeof(int) && (int)key.GetValue(entity) == 0)
			{
				key.SetValue(entity, table.Cast<object>().Select(each => (int)key.GetValue(each)).DefaultIfEmpty(0).Max() + 1);
			}

			SetForeignKeys(entity);
			table.Add(entity);
			return entity;
		}

		public T AddOrUpdate<T>(T entity, Expression<Func<T, object>> expression) where T : class
		{
			var identify = expression.Compile();
			var existing = Query<T>().FirstOrDefault(each => Equals(identify(each), identify(entity)));
			if (existing == null)
			{
				return Add(entity);
			}

			foreach (var property in typeof(T).GetRuntimeProperties().Where(each => each.CanRead && each.CanWrite && each.Name != GetPrimaryKey(typeof(T))))
			{
				property.SetValue(existing, property.GetValue(entity));
			}
			return existing;
		}

		public T Attach<T>(T entity) where T : class
		{
			return Add(entity);
		}

		public T Load<T>(int entityId) where T : class
		{
			return (T)Find(typeof(T), entityId);
		}

		public TProperty Load<T, TProperty>(T entity, Expression<Func<T, TProperty>> property) where T : class where TProperty : class
		{
			var value = property.Compile()(entity);
			var member = (property.Body as MemberExpression)?.Member as PropertyInfo;
			var foreignKey = member == null ? null : typeof(T).GetRuntimeProperty(member.Name + "Id");
			if (value == null && foreignKey != null && foreignKey.GetValue(entity) != null)
			{
				value = (TProperty)Find(typeof(TProperty), Convert.ToInt32(foreignKey.GetValue(entity)));
				member.SetValue(entity, value);
			}
			return value;
		}

		private IList Table(Type type)
		{
			IList table;
			if (!tables.TryGetValue(type, out table))
			{
				table = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
				tables[type] = table;
			}
			return table;
		}

		private object Find(Type type, int id)
		{
			var key = type.GetRuntimeProperty(GetPrimaryKey(type));
			return Table(type).Cast<object>().FirstOrDefault(each => Equals(key.GetValue(each), id));
		}

		private void SetForeignKeys(object entity)
		{
			foreach (var reference in entity.GetType().GetRuntimeProperties().Where(each => each.PropertyType.GetTypeInfo().IsClass && each.PropertyType != typeof(string) && each.GetIndexParameters().Length == 0))
			{
				var foreignKey = entity.GetType().GetRuntimeProperty(reference.Name + "Id");
				var target = reference.GetValue(entity);
				var targetKey = target == null ? null : target.GetType().GetRuntimeProperty(GetPrimaryKey(target.GetType()));
				if (foreignKey != null && foreignKey.CanWrite && targetKey != null && targetKey.PropertyType == typeof(int))
				{
					foreignKey.SetValue(entity, targetKey.GetValue(target));
				}
			}
		}
	}
}
