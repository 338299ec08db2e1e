// Stand-in for the logbook web server's database: the rows of Eclipse.Logbook.Entities kept in memory and
// written to one JSON file ({type name: [rows]}), seeded from a data file. It is the IDataContext that
// DataStore.Instance hands the project's server classes; rows refer to each other by their key columns
// (PersonId, EmployeePersonId, ...), and the navigation properties and child lists are joined up from them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Eclipse.Logbook.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace LogbookServer
{
	public class JsonFileStore : IDataContext
	{
		private const string EntitiesNamespace = "Eclipse.Logbook.Entities";

		private readonly Dictionary<Type, IList> tables = new Dictionary<Type, IList>();
		private readonly string path;

		public JsonFileStore(string path, string seedPath)
		{
			this.path = path;
			var text = File.ReadAllText(File.Exists(path) ? path : seedPath);
			var serializer = JsonSerializer.Create(Settings);
			foreach (var table in JObject.Parse(text).Properties())
			{
				var type = typeof(IDataContext).Assembly.GetType(EntitiesNamespace + "." + table.Name, true);
				foreach (var row in (JArray)table.Value)
				{
					Table(type).Add(row.ToObject(type, serializer));
				}
			}
			Link();
			Save();
		}

		private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new ColumnsOnly(),
			Formatting = Formatting.Indented,
			NullValueHandling = NullValueHandling.Ignore
		};

		/// <summary>Writes only the columns of a row: no navigation properties, child lists or computed values.</summary>
		private class ColumnsOnly : DefaultContractResolver
		{
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				return base.CreateProperties(type, memberSerialization)
					.Where(p => p.Writable && p.Readable && !IsEntity(p.PropertyType) && EntityListItem(p.PropertyType) == null)
					.ToList();
			}
		}

		public static bool IsEntity(Type type)
		{
			return type.IsClass && type.Namespace == EntitiesNamespace && KeyOf(type) != null;
		}

		private static PropertyInfo KeyOf(Type type)
		{
			return type.GetProperty(type.Name + "Id") ?? type.GetProperty("Id");
		}

		private static Type EntityListItem(Type type)
		{
			if (!type.IsGenericType || !typeof(IEnumerable).IsAssignableFrom(type))
			{
				return null;
			}
			var item = type.GetGenericArguments()[0];
			return IsEntity(item) ? item : null;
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

		private static int KeyValue(object entity)
		{
			var key = KeyOf(entity.GetType()).GetValue(entity);
			return key is int ? (int)key : 0;
		}

		private object Find(Type type, int key)
		{
			return Table(type).Cast<object>().FirstOrDefault(each => KeyValue(each) == key);
		}

		private void Insert(object entity)
		{
			var table = Table(entity.GetType());
			if (table.Contains(entity))
			{
				return;
			}
			if (KeyOf(entity.GetType()).PropertyType == typeof(int) && KeyValue(entity) == 0)
			{
				var next = table.Count == 0 ? 1 : table.Cast<object>().Max(each => KeyValue(each)) + 1;
				KeyOf(entity.GetType()).SetValue(entity, next);
			}
			table.Add(entity);
		}

		/// <summary>
		/// Joins the rows up as the server's database would: rows reached through a navigation property or a child
		/// list are stored too, a navigation property and its key column are set from each other, and each child list
		/// holds the rows that point at its owner.
		/// </summary>
		private void Link()
		{
			var seen = new HashSet<object>();
			var pending = new Queue<object>(tables.Values.SelectMany(each => each.Cast<object>()));
			while (pending.Count > 0)
			{
				var entity = pending.Dequeue();
				if (!seen.Add(entity))
				{
					continue;
				}
				Insert(entity);
				foreach (var property in entity.GetType().GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0))
				{
					if (IsEntity(property.PropertyType) && property.GetValue(entity) != null)
					{
						pending.Enqueue(property.GetValue(entity));
					}
					else if (EntityListItem(property.PropertyType) != null && property.GetValue(entity) != null)
					{
						foreach (var child in (IEnumerable)property.GetValue(entity))
						{
							pending.Enqueue(child);
						}
					}
				}
			}

			foreach (var entity in seen)
			{
				var type = entity.GetType();
				foreach (var property in type.GetProperties().Where(p => p.CanWrite && IsEntity(p.PropertyType)))
				{
					var column = type.GetProperty(property.Name + "Id") ?? type.GetProperty(property.Name + KeyOf(property.PropertyType).Name);
					if (column == null || !column.CanWrite || KeyOf(property.PropertyType).PropertyType != typeof(int))
					{
						continue;
					}
					var target = property.GetValue(entity);
					if (target != null)
					{
						column.SetValue(entity, KeyValue(target));
					}
					else if (column.GetValue(entity) != null && Convert.ToInt32(column.GetValue(entity)) != 0)
					{
						property.SetValue(entity, Find(property.PropertyType, Convert.ToInt32(column.GetValue(entity))));
					}
				}
			}

			foreach (var owner in seen)
			{
				foreach (var property in owner.GetType().GetProperties().Where(p => p.CanRead && EntityListItem(p.PropertyType) != null))
				{
					var list = property.GetValue(owner) as IList;
					if (list == null)
					{
						continue;
					}
					var itemType = EntityListItem(property.PropertyType);
					var pointers = itemType.GetProperties().Where(p => p.PropertyType == owner.GetType()).ToList();
					foreach (var child in Table(itemType).Cast<object>())
					{
						if (!list.Contains(child) && pointers.Any(p => p.GetValue(child) == owner))
						{
							list.Add(child);
						}
					}
				}
			}
		}

		public void Dispose()
		{
		}

		public string GetPrimaryKey(Type type)
		{
			return KeyOf(type).Name;
		}

		public void Save()
		{
			Link();
			var root = new JObject();
			var serializer = JsonSerializer.Create(Settings);
			foreach (var table in tables.OrderBy(each => each.Key.Name))
			{
				root[table.Key.Name] = JArray.FromObject(table.Value, serializer);
			}
			File.WriteAllText(path, root.ToString());
		}

		public void Delete<T>(T entity) where T : class
		{
			Table(entity.GetType()).Remove(entity);
		}

		public IQueryable Query(Type type)
		{
			Link();
			return Table(type).AsQueryable();
		}

		public IQueryable<T> Query<T>() where T : class
		{
			Link();
			return ((IEnumerable<T>)Table(typeof(T))).AsQueryable();
		}

		public T Add<T>(T entity) where T : class
		{
			Insert(entity);
			return entity;
		}

		public T AddOrUpdate<T>(T entity, Expression<Func<T, object>> expression) where T : class
		{
			return Add(entity);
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
			Link();
			return property.Compile()(entity);
		}
	}
}
