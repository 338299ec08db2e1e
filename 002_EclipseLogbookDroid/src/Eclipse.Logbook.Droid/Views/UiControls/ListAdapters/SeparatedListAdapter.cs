/*
 * Flattens several adapters into one list, each preceded by a header row with its section name, in
 * the order the sections were added. Count, GetItem and GetView map a flat position to a section
 * by walking the sections in order and subtracting each block of header plus rows.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Eclipse.Logbook.Views.UiControls.ListAdapters
{
    /// <summary>
    /// Sections of rows, each under a header row (layout list_header); the headers count as positions.
    /// </summary>
    public class SeparatedListAdapter : BaseAdapter
    {
        private readonly Context context;
        private readonly List<KeyValuePair<string, BaseAdapter>> sections = new List<KeyValuePair<string, BaseAdapter>>();

        public SeparatedListAdapter(Context context)
        {
            this.context = context;
        }

        public void AddSection(string section, BaseAdapter adapter)
        {
            sections.Add(new KeyValuePair<string, BaseAdapter>(section, adapter));
        }

        public override int Count
        {
            get
            {
                var count = 0;
                foreach (var section in sections)
                    count += section.Value.Count + 1;
                return count;
            }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            foreach (var section in sections)
            {
                // Position 0 of a block is the header, which has no item. With sections of 2 and 3
                // rows, position 4 skips the first block of 3 and reaches row 0 of the second.
                if (position == 0)
                    return null;
                if (position <= section.Value.Count)
                    return section.Value.GetItem(position - 1);
                position -= section.Value.Count + 1;
            }
            // A position past the last section gives null.
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            foreach (var section in sections)
            {
                if (position == 0)
                {
                    // Headers are inflated afresh and section rows get no convertView, so no row
                    // is recycled.
                    var header = (TextView)LayoutInflater.From(context).Inflate(Resource.Layout.list_header, parent, false);
                    header.Text = section.Key;
                    return header;
                }
                if (position <= section.Value.Count)
                    return section.Value.GetView(position - 1, null, parent);
                position -= section.Value.Count + 1;
            }
            return null;
        }
    }
}
