using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Core.FmcsaTranslator.Events;

namespace Eclipse.Logbook.Views.ListAdapters
{
	/// <summary>
	/// Rows of ELD output events: local time, then the event as read (layout list_itemfmcsaevent).
	/// </summary>
	public class FmcsaEventAdapter : BaseAdapter<FmcsaEvent>
	{
		private readonly Activity context;
		private readonly List<FmcsaEvent> items;

		public FmcsaEventAdapter(Activity context, List<FmcsaEvent> items)
		{
			this.context = context;
			this.items = items;
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override FmcsaEvent this[int position]
		{
			get { return items[position]; }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = items[position];
			var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.list_itemfmcsaevent, parent, false);
			view.FindViewById<TextView>(Resource.Id.ListItemTime).Text = item.LocalTimestamp.ToString("HH:mm");
			view.FindViewById<TextView>(Resource.Id.ListItemDescription).Text = item.ToReadableLine();
			return view;
		}
	}
}
