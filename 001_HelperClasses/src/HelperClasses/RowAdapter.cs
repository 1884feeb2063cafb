/*
 * A generic list adapter: the caller supplies the items, a row layout and a fill action, and
 * GetView inflates the layout and lets fill bind one item to it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;

namespace GARVILIO
{
    /// <summary>
    /// A row per item, inflated from the layout and filled by the caller
    /// </summary>
    public class RowAdapter<T> : BaseAdapter
    {
        private Activity context;
        /// <summary>
        /// The list is kept by reference, so Count reflects later changes to the caller's list.
        /// </summary>
        private List<T> items;
        private int layout;
        private Action<View, T> fill;

        public RowAdapter(Activity _context, List<T> _items, int _layout, Action<View, T> _fill)
        {
            context = _context;
            items = _items;
            layout = _layout;
            fill = _fill;
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // convertView is never reused: each call inflates a new row, so fill always starts on
            // a clean view.
            View view = context.LayoutInflater.Inflate(layout, parent, false);
            fill(view, items[position]);
            return view;
        }
    }
}
