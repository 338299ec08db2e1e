using System.Collections.Generic;
using Android.Content;
using Android.Widget;

namespace Eclipse.Logbook.Views.ListAdapters
{
	/// <summary>
	/// Rows of a list of items; each adapter builds its own row view.
	/// </summary>
	public abstract class ItemListAdapter<T> : BaseAdapter<T>
	{
		protected readonly Context context;
		protected readonly List<T> items;

		protected ItemListAdapter(Context context, List<T> items)
		{
			this.context = context;
			this.items = items;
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
			return position;
		}
	}
}
