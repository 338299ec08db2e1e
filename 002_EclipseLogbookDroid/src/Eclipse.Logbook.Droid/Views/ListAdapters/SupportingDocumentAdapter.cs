/*
 * Binds each supporting document to a two-line row, reusing a recycled row when the list offers
 * one.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Shared.Validation.Types;

namespace Eclipse.Logbook.Views.ListAdapters
{
	/// <summary>
	/// Rows of supporting documents: type, then date and location (layout list_itemwithdetails).
	/// </summary>
	public class SupportingDocumentAdapter : ItemListAdapter<SupportingDocument>
	{
		public SupportingDocumentAdapter(Activity context, List<SupportingDocument> items)
			: base(context, items)
		{
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var item = items[position];
			var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.list_itemwithdetails, parent, false);
			view.FindViewById<TextView>(Resource.Id.ListItemName).Text = item.DocumentType;
			// The second line is the local timestamp on a 24-hour clock, with month and day shown
			// without leading zeros, then a space and the location.
			view.FindViewById<TextView>(Resource.Id.ListItemDescription).Text = item.TimestampLocal.ToString("M/d/yyyy HH:mm") + " " + item.Location;
			return view;
		}
	}
}
