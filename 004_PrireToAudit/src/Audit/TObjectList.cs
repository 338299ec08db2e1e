/*
 * Wraps an ArrayList as a list that can dispose its members. Add, Insert, Delete, Clear and Remove
 * pass straight through to the ArrayList; Dispose walks the items, disposing those that implement
 * IDisposable when OwnsObjects is set, and nulls each slot. Subclasses override GetMetaClass with
 * a MetaClass whose @new creates an empty instance of the concrete type.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
namespace PrireTo.Audit
{
	public class TObjectList : IDisposable
	{
		public class MetaClass
		{
			internal static readonly TObjectList.MetaClass fInstance;

			static MetaClass()
			{
				TObjectList.MetaClass.fInstance = new TObjectList.MetaClass();
			}

			public MetaClass()
			{
			}

			public static TObjectList.MetaClass Instance
			{
				get { return PrireTo.Audit.TObjectList.MetaClass.fInstance; }
			}

			public virtual Type ActualType
			{
				get
				{
					return typeof(TObjectList);
				}
			}

			public virtual object @new()
			{
				return new TObjectList();
			}
		}

		protected ArrayList FList;
		/// <summary>
		/// False by default, so nothing is disposed unless a caller sets OwnsObjects.
		/// </summary>
		protected bool FOwnsObjects;
		protected int GetCount()
		{
			return FList.Count;
		}

		protected object GetItem(int index)
		{
			return FList[index];
		}

		protected void SetItem(int index, object value)
		{
			FList[index] = value;
		}

		protected bool FDisposed;
		/// <summary>
		/// Slots are set to null but not removed, so Count is unchanged after disposal.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!FDisposed)
			{
				if (disposing)
				{
					int last = this.Count - 1;
					for (int i = 0; i <= last; i++)
					{
						if (this.OwnsObjects && (this[i] is System.IDisposable))
						{
							((System.IDisposable) this[i]).Dispose();
						}
						this[i] = null;
					}
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		public TObjectList()
		{
			FDisposed = false;
			FList = new ArrayList();
		}

		public void Free()
		{
		}

		public virtual int Add(object aObject)
		{
			return FList.Add(aObject);
		}

		public virtual void Clear()
		{
			FList.Clear();
		}

		public virtual void Delete(int index)
		{
			FList.RemoveAt(index);
		}

		public virtual void Insert(int index, object aObject)
		{
			FList.Insert(index, aObject);
		}

		/// <summary>
		/// Removes only the first element equal to aObject by Equals; later duplicates stay.
		/// </summary>
		public void Remove(object aObject)
		{
			FList.Remove(aObject);
		}

		public virtual TObjectList.MetaClass GetMetaClass()
		{
			return PrireTo.Audit.TObjectList.MetaClass.fInstance;
		}

		public int Count
		{
			get
			{
				return this.GetCount();
			}
		}

		[IndexerName("Items")]
		public object this[int Index]
		{
			get
			{
				return this.GetItem(Index);
			}
			set
			{
				this.SetItem(Index, value);
			}
		}

		public bool OwnsObjects
		{
			get
			{
				return this.FOwnsObjects;
			}
			set { this.FOwnsObjects = value; }
		}
	}
}
