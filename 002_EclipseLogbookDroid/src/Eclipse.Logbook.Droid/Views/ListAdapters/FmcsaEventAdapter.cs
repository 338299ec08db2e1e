/*
 * Fills list rows for ELD output events, reusing the row view the list hands back when there is
 * one.
 */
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
	public class FmcsaEventAdapter : ItemListAdapter<FmcsaEvent>
	{
		public FmcsaEventAdapter(Activity context, List<FmcsaEvent> items)
			: base(context, items)
		{
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = items[position];
			// Inflating with attachToRoot false lets the list attach the row itself.
			var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.list_itemfmcsaevent, parent, false);
			// The time uses 24-hour HH:mm, so 2:05 PM shows as 14:05, and the date is not shown.
			view.FindViewById<TextView>(Resource.Id.ListItemTime).Text = item.LocalTimestamp.ToString("HH:mm");
			view.FindViewById<TextView>(Resource.Id.ListItemDescription).Text = item.ToReadableLine();
			return view;
		}
	}
}
