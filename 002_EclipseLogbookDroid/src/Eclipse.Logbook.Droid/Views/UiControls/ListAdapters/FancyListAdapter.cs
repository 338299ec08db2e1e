using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Eclipse.Logbook.Views.UiControls.ListAdapters
{
    /// <summary>
    /// Rows of icon, name, value and second icon (layout list_item).
    /// </summary>
    public class FancyListAdapter<T> : BaseAdapter<T> where T : ListItemValue
    {
        private readonly Context context;
        private readonly List<T> items;

        public FancyListAdapter(Context context, List<T> items)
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

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.list_item, parent, false);
            view.FindViewById<ImageView>(Resource.Id.ListItemImage).SetImageResource(item.ImageResId);
            view.FindViewById<TextView>(Resource.Id.ListItemName).Text = item.Name;
            view.FindViewById<TextView>(Resource.Id.ListItemValue).Text = item.Value;
            var second = view.FindViewById<ImageView>(Resource.Id.SecondListItemImage);
            second.Visibility = item.HasSecondImage ? ViewStates.Visible : ViewStates.Gone;
            if (item.HasSecondImage)
                second.SetImageResource(item.SecondImageResId);
            return view;
        }
    }
}
