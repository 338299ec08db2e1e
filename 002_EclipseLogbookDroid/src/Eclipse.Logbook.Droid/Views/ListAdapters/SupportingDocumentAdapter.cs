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
	public class SupportingDocumentAdapter : BaseAdapter<SupportingDocument>
	{
		private readonly Activity context;
		private readonly List<SupportingDocument> items;

		public SupportingDocumentAdapter(Activity context, List<SupportingDocument> items)
		{
			this.context = context;
			this.items = items;
		}

		public override int Count
		{
			get { return items.Count; }
		}

		public override SupportingDocument this[int position]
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
			var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.list_itemwithdetails, parent, false);
			view.FindViewById<TextView>(Resource.Id.ListItemName).Text = item.DocumentType;
			view.FindViewById<TextView>(Resource.Id.ListItemDescription).Text = item.TimestampLocal.ToString("M/d/yyyy HH:mm") + " " + item.Location;
			return view;
		}
	}
}
