/*
 * Binds ListItemValue rows (icon, name and value) to recycled or new list_item views, and shows a
 * second icon only for items that have one.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using Eclipse.Logbook.Views.ListAdapters;

namespace Eclipse.Logbook.Views.UiControls.ListAdapters
{
    /// <summary>
    /// Rows of icon, name, value and second icon (layout list_item).
    /// </summary>
    public class FancyListAdapter<T> : ItemListAdapter<T> where T : ListItemValue
    {
        public FancyListAdapter(Context context, List<T> items)
            : base(context, items)
        {
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];
            // Reuses convertView when given and inflates a row only when the list has none to
            // recycle.
            var view = convertView ?? LayoutInflater.From(context).Inflate(Resource.Layout.list_item, parent, false);
            view.FindViewById<ImageView>(Resource.Id.ListItemImage).SetImageResource(item.ImageResId);
            view.FindViewById<TextView>(Resource.Id.ListItemName).Text = item.Name;
            view.FindViewById<TextView>(Resource.Id.ListItemValue).Text = item.Value;
            var second = view.FindViewById<ImageView>(Resource.Id.SecondListItemImage);
            // Visibility is reset on every bind because rows are recycled: a row reused from an
            // item with a second icon would otherwise keep showing it. Gone also removes the
            // icon's space.
            second.Visibility = item.HasSecondImage ? ViewStates.Visible : ViewStates.Gone;
            if (item.HasSecondImage)
                second.SetImageResource(item.SecondImageResId);
            return view;
        }
    }
}
