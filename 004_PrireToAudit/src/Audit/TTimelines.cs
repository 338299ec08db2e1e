/*
 * Typed list of timelines built on TObjectList. Its Items indexer casts each stored object to
 * TTimeline on read. The nested MetaClass lets code create a TTimelines instance through @new.
 */
using System;

namespace PrireTo.Audit
{
	internal class TTimelines
		: TObjectList
	{
		#region MetaClass

		public new class MetaClass : TObjectList.MetaClass
		{
			internal static readonly MetaClass fInstance;

			#region Constructor(s)

			public MetaClass()
				: base() // Call the base constructor(s)
			{
			}

			static MetaClass()
			{
				fInstance = new TTimelines.MetaClass();
			}

			#endregion

			#region Property(s)

			public static new MetaClass Instance
			{
				get { return fInstance; }
			}

			public override Type ActualType
			{
				get { return typeof(TTimelines); }
			}

			#endregion

			#region Method(s)

			public override Object @new()
			{
				return new TTimelines();
			}

			#endregion
		}

		#endregion

		#region Item Property

		/// <summary>
		/// An item that is not a TTimeline throws InvalidCastException here. A null item comes back
		/// as null.
		/// </summary>
		protected TTimeline GetItem(int index)
		{
			return ((TTimeline)(base[index]));
		}

		protected void SetItem(int index, TTimeline value)
		{
			base[index] = value;
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		public TTimeline this[int index]
		{
			get
			{
				return GetItem(index);
			}
			set
			{
				SetItem(index, value);
			}
		}

		#endregion

		/// <summary>
		/// Polymorphic metaclass access.
		/// </summary>

		public override TObjectList.MetaClass GetMetaClass()
		{
			return MetaClass.fInstance;
		}
	}
}
