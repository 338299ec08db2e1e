/*
 * Keeps entities in per-type stores held in a static dictionary that every adapter instance
 * shares. A store is created and loaded the first time its type is asked for, and it stays in the
 * dictionary after that. Save and Update find the entity's primary key by reflection. They either
 * add the entity or copy its properties onto the stored entry whose key has the same string form.
 * Get and DeleteAll cover T and every type in T's assembly that is assignable to T. Commit commits
 * every loaded store, and Dispose and DeleteAll both call it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SysPath = System.IO.Path;
using IO = System.IO;
using Newtonsoft.Json;
using SQLite;

namespace Eclipse.Logbook.Data.Adapters.FileSystem
{
	public class FileSystemDatabaseAdapter : IDatabaseAdapter
	{
		#region Lifecycle
		public FileSystemDatabaseAdapter()
		{
		}
		#endregion
		#region IDatabaseAdapter Implementation
		public void Initialize()
		{
		}
		public void Dispose()
		{
			Commit();
		}
		/// <summary>
		/// An entity is new when it has no key property, when its key is null, or when a value-type
		/// key equals its default. New entities with a Guid key get a fresh Guid before they are
		/// added. Other new keys are stored as they are: an Int32 key of 0 stays 0. Entities that
		/// are not new go through Update, which adds them if no match is found.
		/// </summary>
		public Int32 Save<T>(T entity)
			where T : class
		{
			var entityState = GetEntityState(entity);
            if (entityState.IsNew || !entityState.HasPrimaryKey)
            {
                if(entityState.HasPrimaryKey && entityState.PrimaryKeyProperty.PropertyType == typeof(Guid))
                {
                    entityState.PrimaryKeyProperty.SetValue(entity, Guid.NewGuid(), null);
                }
                GetStore(entity.GetType()).Add(entity);
                return 1;
            }
            return Update(entity, entityState);
		}
		public IEnumerable<T> Get<T>()
			where T : class, new()
		{
            var subclasses = Subclasses<T>().ToList();
            var items = new List<T>();
            try
            {
                // Calling ToList first creates and loads the store of each matching type before
                // any entries are read.
                foreach (var store in subclasses.Select(subclass => GetStore(subclass)).ToList())
                {
                    foreach (var entity in store.Changeset)
                    {
                        items.Add(entity as T);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception throws away the items gathered so far. The caller gets an empty
                // list, and handlers of the Error event get the exception.
                items = new List<T>();
                OnError(ex);
            }
            return items;
		}
		public void Commit()
		{
			foreach (var store in Stores.Values)
				store.Commit();
		}
		#endregion
		#region Operations
		List<T> GetCollection<T>(Type type)
			where T : class
		{
			return GetStore(type).Changeset.Cast<T>().ToList();
		}
        /// <summary>T and the types of its assembly that derive from it: the stores that hold a T.</summary>
        static IEnumerable<Type> Subclasses<T>()
        {
            // GetTypes also returns T itself, so T always has its own store here.
            return typeof(T).Assembly.GetTypes().Where(type => typeof(T).IsAssignableFrom(type));
        }
        static Store GetStore<T>()
			where T : class
		{
			return GetStore(typeof(T));
		}
        static Store GetStore(Type type)
		{
			// The lock keeps two first requests for one type from both creating and adding a
			// store.
			lock (Stores)
			{
				if (Stores.ContainsKey(type))
                {
					return Stores[type];
                }
				// The directory is made only when the first store is created, so
				// Configuration.DataDirectory must be set before any store is requested.
				if (!Stores.Any())
                {
					IO.Directory.CreateDirectory(Configuration.DataDirectory);
                }
				var store = new Store(type);
				store.Load();
				Stores.Add(type, store);
				return store;
			}
		}
        public Int32 CreateTable<T>()
            where T : class
        {
            // in filesystem, creating a table is basically adding it to our store collection
            GetStore<T>();
            return 1;
        }
        public Int32 Delete<T>(T entity)
            where T : class, new()
        {
            GetStore(entity.GetType()).Remove(entity);
            return 1;
        }
        public Int32 DeleteAll<T>()
            where T : class, new()
        {
            foreach (var subclass in Subclasses<T>())
            {
                GetStore(subclass).Clear();
            }
            Commit();
            return 1;
        }
        public Int32 Insert<T>(T entity)
            where T : class
        {
            return Update(entity);
        }

        public Int32 Update<T>(T entity)
            where T : class
        {
            var state = GetEntityState(entity);
            return Update(entity, state);
        }
        Int32 Update<T>(T entity, EntityState state)
            where T : class
        {
            // Find matches on the string form of the key, so an Int32 key of 5 matches a stored
            // entry whose key is 5.
            var existing = Find<T>(entity.GetType(), state.PrimaryKeyValue, state.PrimaryKeyProperty);
            if (existing != null)
            {
                // Only properties declared on or inherited by the compile-time T are copied, and
                // never the key itself.
                foreach (var prop in typeof(T).GetProperties())
                {
                    if (prop != state.PrimaryKeyProperty)
                    {
                        prop.SetValue(existing, prop.GetValue(entity, null), null);
                    }
                }
            }
            else
            { // it does not exist, save it
                // No stored entry has this key, so the entity is added as a new one.
                GetStore(entity.GetType()).Add(entity);
            }
            return 1;
        }
        T Find<T>(Type type, String primaryKey, PropertyInfo primaryKeyProperty)
            where T : class
        {
            // A null or empty key matches nothing, which makes Update add the entity.
            if (String.IsNullOrEmpty(primaryKey))
            {
                return null;
            }
            if(primaryKeyProperty != null)
            {
                var match = GetCollection<T>(type).Cast<T>().Select(entry => new { entry = entry, primaryKeyValue = primaryKeyProperty.GetValue(entry, null).ToString() }).Where(e => e.primaryKeyValue == primaryKey);
                return match.Select(e=>e.entry).FirstOrDefault();
            }
            return null;
        }
        EntityState GetEntityState(Object entity)
        {
            var entityState = new EntityState { IsNew = true };
            var properties = entity.GetType().GetProperties();
            foreach (var property in properties)
            {
                // Only the first property that carries PrimaryKeyAttribute decides the state,
                // because both branches below return.
                if (property.GetCustomAttributes(typeof(PrimaryKeyAttribute), true).FirstOrDefault() == null)
                {
                    continue;
                }
                var value = property.GetValue(entity, null);
                entityState.IsNew = value == null;
                entityState.PrimaryKeyProperty = property;
                entityState.HasPrimaryKey = true;
                entityState.PrimaryKeyValue = value == null ? null : value.ToString();
                // A value-type key always has a value, so being new means equalling the default: 0
                // for Int32, Guid.Empty for Guid.
                if (value != null && property.PropertyType.IsValueType)
                {
                    var defaultValue = Activator.CreateInstance(property.PropertyType);
                    entityState.IsNew = value.Equals(defaultValue);
                    return entityState;
                }
                else
                {
                    return entityState;
                }
            }
            return entityState;
        }
		void OnError(Exception ex)
		{
			if (Error != null)
			{
				Error(ex);
			}
		}
		/// <summary>
		/// The event is static, so its handlers receive errors from every adapter instance.
		/// </summary>
		public static event Action<Exception> Error;
		#endregion
		#region Properties
		static Dictionary<Type, Store> Stores {get;set;} = new Dictionary<Type, Store>();
		public static StorageConfiguration Configuration = new StorageConfiguration();
		#endregion
	}
	
	public class StorageConfiguration 
	{
        #region Fields
		public String FileExtension = "json";
        #endregion
        #region Properties
		public String DataDirectory {get;set;}
        #endregion
	}
}
