// Stand-in for Mono.Android's widgets and the support library's Toolbar, SwitchCompat and ViewPager.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.StandIn;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ScrollView : ViewGroup
    {
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Text { get; set; } = "";
        public int MaxLines { get; private set; } = int.MaxValue;

        /// <summary>
        /// The buffer type is ignored and only the plain string is kept.
        /// </summary>
        public void SetText(Java.Lang.ICharSequence text, BufferType type) { Text = text.ToString(); }
        public void SetTextColor(Color color) { }
        public void SetMaxLines(int maxLines) { MaxLines = maxLines; }

        internal override string Describe() => base.Describe() + " \"" + Text + "\"" + (MaxLines == int.MaxValue ? "" : " maxLines=" + MaxLines);

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }
    }

    public class EditText : TextView
    {
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Button : TextView
    {
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked;
        IOnCheckedChangeListener listener;

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                listener?.OnCheckedChanged(this, value);
            }
        }

        public void SetOnCheckedChangeListener(IOnCheckedChangeListener l) { listener = l; }

        internal override string Describe() => base.Describe() + (Checked ? " [on]" : " [off]");

        public interface IOnCheckedChangeListener
        {
            void OnCheckedChanged(CompoundButton buttonView, bool isChecked);
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>What Picasso was asked to load into the image.</summary>
        public string Shows { get; internal set; }

        internal override string Describe() => base.Describe() + (Shows == null ? "" : " image=" + Shows);
    }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        /// <summary>
        /// Does nothing, so a list keeps the rows built when its adapter was set, unlike Android,
        /// which refreshes them.
        /// </summary>
        public void NotifyDataSetChanged() { }
    }

    /// <summary>A list or grid: its rows come from the adapter's GetView.</summary>
    public class AbsListView : ViewGroup
    {
        BaseAdapter adapter;

        public AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public BaseAdapter Adapter
        {
            get { return adapter; }
            set
            {
                adapter = value;
                RemoveAllViews();
                // Every row is built at once with no view to reuse, where Android builds only the
                // rows on screen and passes old ones back.
                for (int i = 0; value != null && i < value.Count; i++) AddView(value.GetView(i, null, this));
            }
        }

        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        internal void TapRow(int position)
        {
            if (adapter == null || position < 0 || position >= adapter.Count) throw new InvalidOperationException("No row " + position + " in a list of " + (adapter?.Count ?? 0));
            if (ItemClick != null) ItemClick(this, new AdapterView.ItemClickEventArgs(position));
            else Children[position].PerformClick();
        }
    }

    public static class AdapterView
    {
        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public class ListView : AbsListView
    {
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class Toast
    {
        string text;
        /// <summary>
        /// The duration is ignored, and SetGravity below does nothing.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show() => Phone.Current.Toasts.Add(text);
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// The icon is not stored.
        /// </summary>
        public void SetNavigationIcon(int resId) => Phone.Current.Resources.Name(resId);
    }

    public class SwitchCompat : Android.Widget.CompoundButton
    {
        public SwitchCompat(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => null;
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        /// <summary>
        /// Does nothing, so a ViewPager keeps its page until the current item changes.
        /// </summary>
        public void NotifyDataSetChanged() { }
    }

    /// <summary>Shows one page of its adapter at a time; a swipe moves to another.</summary>
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        Java.Lang.Object page;
        int current;

        public ViewPager(Context context) : base(context) { }
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public PagerAdapter Adapter
        {
            get { return adapter; }
            set { adapter = value; current = 0; Show(); }
        }

        public int CurrentItem
        {
            get { return current; }
            set
            {
                // An out-of-range item is ignored, where ViewPager clamps it, and setting the
                // current item again rebuilds the page and raises PageSelected, which ViewPager
                // skips.
                if (value < 0 || value >= adapter.Count) return;
                adapter.DestroyItem(this, current, page);
                current = value;
                Show();
                PageSelected?.Invoke(this, new PageSelectedEventArgs(current));
            }
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        void Show()
        {
            RemoveAllViews();
            if (adapter == null || adapter.Count == 0) return;
            page = adapter.InstantiateItem(this, current);
        }

        internal override string Describe() => base.Describe() + " page " + (current + 1) + "/" + adapter?.Count;

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }
}
