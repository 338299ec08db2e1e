/*
 * Keeps the entities of one type in an in-memory list that is read from and written back to a JSON
 * file named after that type. Add and Remove change only the list, and they use the list's
 * Contains check to skip duplicates and absent items. Nothing reaches disk until Commit serializes
 * the whole list. Every operation locks the same object, so callers on different threads share one
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using System.IO;

namespace Eclipse.Logbook.Data.Adapters.FileSystem
{
	public class Store: IStore
	{
		#region Lifecycle
		public Store(Type type)
		{
			// Building List<type> at runtime lets the JSON be read back into a typed list rather
			// than generic objects.
			StoreType = typeof(List<>).MakeGenericType(type);
			SyncRoot = new Object();
			Changeset = Activator.CreateInstance(this.StoreType) as System.Collections.IList;
		}
		#endregion
		#region IStore implementation
		public void Load()
		{
			lock (SyncRoot)
			{
				var path = GetPath();
				if (!File.Exists(path))
                {
					// With no file yet, the empty list made by the constructor stays in place.
					return;
                }
				using (var reader = new StreamReader(path))
				{
					var json = reader.ReadToEnd();
					Changeset = JsonConvert.DeserializeObject(json, this.StoreType) as System.Collections.IList;
				}
			}
		}
		public void Clear()
		{
			lock (SyncRoot)
			{
				Changeset.Clear();
			}
		}
		public void Remove(object entity)
		{
			lock (SyncRoot)
			{
				if (Changeset.Contains(entity))
				{
					Changeset.Remove(entity);
				}
			}
		}
		public void Add(object entity)
		{
			lock (SyncRoot)
			{
				if (!Changeset.Contains(entity))
				{
					Changeset.Add(entity);
				}
			}
		}
		public void Commit()
		{	lock (SyncRoot)
				Write(this.Changeset);
		}
		#endregion
		#region Operations
		void Write(System.Collections.IList entities)
		{
			lock (SyncRoot)
			{
				var json = JsonConvert.SerializeObject(entities);
				using (var writer = new StreamWriter(GetPath()))
					writer.WriteLine(json);
			}
		}
		String GetFilename()
		{
			return StoreType.GetGenericArguments()[0].Name;
		}
		String GetPath()
		{
			return String.Format("{0}\\{1}.{2}", FileSystemDatabaseAdapter.Configuration.DataDirectory, GetFilename(), FileSystemDatabaseAdapter.Configuration.FileExtension);
		}
		#endregion
		#region Properties
		internal System.Collections.IList Changeset { get; set;	}
		Object SyncRoot {get;set;}
		Type StoreType {get;set;}
		#endregion
	}
	
	
}
