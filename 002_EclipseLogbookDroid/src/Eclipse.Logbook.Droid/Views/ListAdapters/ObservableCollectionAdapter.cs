/*
 * Adapts an ObservableCollection to an Android list. The caller supplies the row layout and a bind
 * action, and any change to the collection makes the adapter tell the list to redraw.
 */
using System;
using System.Collections.ObjectModel;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Eclipse.Logbook.Views.ListAdapters
{
	/// <summary>
	/// Rows of a layout, one per item of a collection, filled by a bind action; refreshed when the collection changes.
	/// </summary>
	public class ObservableCollectionAdapter<T> : BaseAdapter<T>
	{
		private readonly Context context;
		private readonly int layoutId;
		private readonly ObservableCollection<T> items;
		private readonly Action<T, View> bind;

		public ObservableCollectionAdapter(Context context, int layoutId, ObservableCollection<T> items, Action<T, View> bind)
		{
			this.context = context;
			this.layoutId = layoutId;
			this.items = items;
			this.bind = bind;
			items.CollectionChanged += (sender, args) => NotifyDataSetChanged();
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override T this[int position]
		{
			get { return items[position]; }
		}

		public override long GetItemId(int position)
		{
			// Ids are positions, so an item's id changes when items before it are added or
			// removed.
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var view = convertView ?? LayoutInflater.From(context).Inflate(layoutId, parent, false);
			// bind receives recycled views, so it must set every part of the row it uses.
			bind(items[position], view);
			return view;
		}
	}
}
