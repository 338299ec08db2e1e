/*
 * Keeps a list of TAuditSnapshotItem entries in which, as long as items enter through AddIfNewest,
 * each rule has at most one entry and it is the newest seen. AddIfNewest rejects stale items and
 * replaces older ones for the same rule, and GetLeastAvailable picks the entry with the smallest
 * Available. The typed indexer casts the base list's objects back to items, and the nested
 * MetaClass gives a shared instance that can create new lists.
 */
using System;
using System.Runtime.CompilerServices;
namespace PrireTo.Audit
{
	internal class TAuditSnapshot : TObjectList
	{
		public class MetaClass : TObjectList.MetaClass
		{
			internal static readonly TAuditSnapshot.MetaClass fInstance;

			static MetaClass()
			{
				TAuditSnapshot.MetaClass.fInstance = new TAuditSnapshot.MetaClass();
			}

			public MetaClass()
			{
			}

			public static TAuditSnapshot.MetaClass Instance
			{
				get { return PrireTo.Audit.TAuditSnapshot.MetaClass.fInstance; }
			}

			public override Type ActualType
			{
				get
				{
					return typeof(TAuditSnapshot);
				}
			}

			public override object @new()
			{
				return new TAuditSnapshot();
			}
		}

		protected string FDebugMessage;
		protected TAuditSnapshotItem GetItem(int index)
		{
			return base[index] as TAuditSnapshotItem;
		}

		protected void SetItem(int index, TAuditSnapshotItem value)
		{
			base[index] = value;
		}

		public TAuditSnapshot()
		{
		}

		/// <summary>
		/// Scans every item and keeps the first with the smallest Available, since the test is
		/// strict; returns null on an empty list. Example: Available 300, 120, 120 yields the item
		/// at index 1.
		/// </summary>
		public TAuditSnapshotItem GetLeastAvailable()
		{
			TAuditSnapshotItem result = null;
			int leastIndex = -1;
			int leastAvailable = 2147483647;
			int last = this.Count - 1;
			for (int i = 0; i <= last; i++)
			{
				if (this[i].Available < leastAvailable)
				{
					leastAvailable = this[i].Available;
					leastIndex = i;
				}
			}
			if (leastIndex != -1)
			{
				result = this[leastIndex];
			}
			return result;
		}

		/// <summary>
		/// Returns -1 without adding when a stored item for the same rule has a timestamp at or
		/// after the new one; otherwise removes all items for that rule and appends the new one,
		/// returning its index. Example: rule 2 stored at 500; adding rule 2 at 500 returns -1, at
		/// 600 replaces it.
		/// </summary>
		public int AddIfNewest(TAuditSnapshotItem newItem)
		{
			int result = -1;
			int last = this.Count - 1;
			for (int i = last; i >= 0; i--)
			{
				if (((int) newItem.Rule == (int) this[i].Rule) && (newItem.Timestamp <= this[i].Timestamp))
				{
					return result;
				}
			}
			// Walks backward so each removal does not shift indexes still to be visited.
			for (int i = last; i >= 0; i--)
			{
				if ((int) newItem.Rule == (int) this[i].Rule)
				{
					this.Remove(this[i]);
				}
			}
			result = this.Add(newItem);
			return result;
		}

		[IndexerName("Items")]
		public new TAuditSnapshotItem this[int index]
		{
			get
			{
				return this.GetItem(index);
			}
			set
			{
				this.SetItem(index, value);
			}
		}

		public string DebugMessage
		{
			get
			{
				return this.FDebugMessage;
			}
			set { this.FDebugMessage = value; }
		}

		public override TObjectList.MetaClass GetMetaClass()
		{
			return PrireTo.Audit.TAuditSnapshot.MetaClass.fInstance;
		}
	}
}
