// Stand-in for the OpenNETCF.IoC library (not served by any registry here): the root work item
// with its service and item collections, as the app calls them.
using System;
using System.Collections.Generic;

namespace OpenNETCF.IoC
{
	public static class RootWorkItem
	{
		public static WorkItem Instance { get; } = new WorkItem();

		public static ServiceCollection Services { get { return Instance.Services; } }

		public static ManagedObjectCollection Items { get { return Instance.Items; } }
	}

	public class WorkItem : IDisposable
	{
		public ServiceCollection Services { get; } = new ServiceCollection();

		public ManagedObjectCollection Items { get; } = new ManagedObjectCollection();

		public void Dispose()
		{
			Services.Clear();
			Items.Clear();
		}
	}

	/// <summary>Services by type; an on-demand service is created on its first Get.</summary>
	public class ServiceCollection
	{
		readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
		readonly Dictionary<Type, Type> onDemand = new Dictionary<Type, Type>();

		public void Add<T>(T service)
		{
			Add(typeof(T), service);
		}

		public void Add(Type type, object service)
		{
			lock (services)
			{
				if (services.ContainsKey(type) || onDemand.ContainsKey(type))
					throw new ArgumentException("A service of type " + type.Name + " already exists");
				services[type] = service;
			}
		}

		public void AddOnDemand<T>()
		{
			AddOnDemand<T, T>();
		}

		public void AddOnDemand<TService, TRegisterAs>() where TService : TRegisterAs
		{
			lock (services)
			{
				if (services.ContainsKey(typeof(TRegisterAs)) || onDemand.ContainsKey(typeof(TRegisterAs)))
					throw new ArgumentException("A service of type " + typeof(TRegisterAs).Name + " already exists");
				onDemand[typeof(TRegisterAs)] = typeof(TService);
			}
		}

		public bool Contains<T>()
		{
			lock (services)
				return services.ContainsKey(typeof(T)) || onDemand.ContainsKey(typeof(T));
		}

		public T Get<T>()
		{
			lock (services)
			{
				object service;
				if (!services.TryGetValue(typeof(T), out service))
				{
					Type implementation;
					if (!onDemand.TryGetValue(typeof(T), out implementation))
						return default(T);
					service = Activator.CreateInstance(implementation);
					onDemand.Remove(typeof(T));
					services[typeof(T)] = service;
				}
				return (T)service;
			}
		}

		internal void Clear()
		{
			lock (services)
			{
				foreach (var service in services.Values)
					(service as IDisposable)?.Dispose();
				services.Clear();
				onDemand.Clear();
			}
		}
	}

	/// <summary>Named items.</summary>
	public class ManagedObjectCollection
	{
		readonly Dictionary<string, object> items = new Dictionary<string, object>();

		public object this[string id]
		{
			get { lock (items) return items.TryGetValue(id, out var item) ? item : null; }
		}

		public T Get<T>(string id)
		{
			return (T)this[id];
		}

		public T AddNew<T>(string id) where T : new()
		{
			var item = new T();
			lock (items)
				items[id] = item;
			return item;
		}

		public bool Contains(string id)
		{
			lock (items)
				return items.ContainsKey(id);
		}

		internal void Clear()
		{
			lock (items)
				items.Clear();
		}
	}
}
