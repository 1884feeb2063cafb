// Stand-in for Mono.Android's views and widgets: the tree that layouts inflate into, with the state
// a person sees (ids, visibility, texts, images, click listeners).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.StandIn;
using Android.Util;
using Android.Views.Animations;

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string ns, string name);
    }

    public class DisplayMetrics
    {
        /// <summary>
        /// Fixed at density 2 and a 1080 by 1920 screen unless set, where Android reports the
        /// device's own values.
        /// </summary>
        public float Density { get; set; } = 2f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    public static class Html
    {
        class Spanned : ISpanned
        {
            public string Text;
            public override string ToString() => Text;
        }

        /// <summary>The text of the HTML: tags dropped, paragraphs and breaks as new lines.</summary>
        public static ISpanned FromHtml(string source)
        {
            var text = Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            return new Spanned { Text = System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", "")).Trim() };
        }
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum MeasureSpecMode { Unspecified = 0, AtMost = int.MinValue, Exactly = 1073741824 }

    [Flags]
    public enum WindowManagerFlags { Fullscreen = 1024, ForceNotFullscreen = 2048, TranslucentStatus = 67108864, DrawsSystemBarBackgrounds = int.MinValue }

    [Flags]
    public enum GravityFlags { Center = 17 }

    public class View : Java.Lang.Object
    {
        IOnClickListener listener;

        public View(Context context) { Context = context; }
        /// <summary>
        /// The attributes are ignored here, and the inflater applies the few it knows after
        /// construction, where Android's View reads them in its constructor.
        /// </summary>
        public View(Context context, IAttributeSet attrs) : this(context) { }

        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewStates Visibility { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public Animations.Animation Animation { get; private set; }
        /// <summary>
        /// Width and Height are always the whole screen, not the measured size that Android gives
        /// after layout.
        /// </summary>
        public int Width => Phone.Current.Resources.DisplayMetrics.WidthPixels;
        public int Height => Phone.Current.Resources.DisplayMetrics.HeightPixels;
        public View RootView => Parent == null ? this : Parent.RootView;
        internal int BackgroundResource;

        public event EventHandler Click;

        public void SetOnClickListener(IOnClickListener l) { listener = l; }
        internal bool Clickable => listener != null || Click != null;

        /// <summary>
        /// The listener and every Click handler are kept and called together, while in Mono.Android
        /// the Click event and SetOnClickListener share one listener, so the later replaces the
        /// earlier.
        /// </summary>
        public bool PerformClick()
        {
            listener?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return Clickable;
        }

        public void SetBackgroundResource(int resId) { Phone.Current.Resources.Name(resId); BackgroundResource = resId; }
        public void SetBackgroundColor(Color color) { }
        public void SetScrollContainer(bool isScrollContainer) { }
        public void Draw(Canvas canvas) { }

        public void StartAnimation(Animations.Animation animation)
        {
            Animation = animation;
            Phone.Current.Animating.Add((this, animation));
        }

        public void ClearAnimation() { Animation = null; }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }

        public virtual View FindViewById(int id) => Id == id ? this : null;
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>The views a person sees here, depth first.</summary>
        internal virtual IEnumerable<View> Shown() => Visibility == ViewStates.Visible ? new[] { this } : Enumerable.Empty<View>();

        internal virtual string Describe()
        {
            var name = Id == -1 ? "" : " #" + Phone.Current.Resources.Name(Id);
            var background = BackgroundResource == 0 ? "" : " bg=" + Phone.Current.Resources.Name(BackgroundResource);
            return GetType().Name + name + background;
        }

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size | (int)mode;
        }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public void AddView(View child)
        {
            child.Parent = this;
            Children.Add(child);
        }

        /// <summary>
        /// Removed children keep their Parent here, while Android clears it.
        /// </summary>
        public void RemoveAllViews() => Children.Clear();
        public void RemoveView(View child) => Children.Remove(child);

        public override View FindViewById(int id) => base.FindViewById(id) ?? Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);

        internal override IEnumerable<View> Shown() => Visibility == ViewStates.Visible ? Children.SelectMany(c => c.Shown()).Prepend(this) : Enumerable.Empty<View>();

        internal void SetContent(View content)
        {
            RemoveAllViews();
            AddView(content);
        }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    public class Window
    {
        public ViewGroup DecorView { get; } = new ViewGroup(null);
        public void AddFlags(WindowManagerFlags flags) { }
        public void ClearFlags(WindowManagerFlags flags) { }
        public void SetStatusBarColor(Color color) { }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon);
    }

    public interface IMenu
    {
        IMenuItem GetItem(int index);
        int Size();
    }

    class MenuItem : IMenuItem
    {
        public int ItemId { get; set; }
        public string Title { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public string Icon;

        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetIcon(int iconRes) { Icon = Phone.Current.Resources.Name(iconRes); return this; }
        public IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon) { Icon = icon.Name; return this; }

        public override string ToString() => Phone.Current.Resources.Name(ItemId) + " \"" + Title + "\"" + (Icon == null ? "" : " icon=" + Icon) + (IsEnabled ? "" : " (disabled)");
    }

    class Menu : IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        public IMenuItem GetItem(int index) => Items[index];
        public int Size() => Items.Count;
    }

    public class MenuInflater
    {
        /// <summary>
        /// Every item, even one inside a submenu, lands in the top menu, and only id, title and
        /// icon are read, while Android builds submenus and also reads attributes such as visible
        /// and enabled.
        /// </summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var item in Phone.Current.Resources.Xml(menuRes).Descendants("item"))
            {
                var attrs = new Attributes(item);
                var menuItem = new MenuItem { ItemId = Phone.Current.Resources.Id(attrs.GetAttributeValue(Attributes.Android, "id")) };
                menuItem.SetTitle(Phone.Current.Resources.Text(attrs.GetAttributeValue(Attributes.Android, "title")));
                var icon = attrs.GetAttributeValue(Attributes.Android, "icon");
                if (icon != null) menuItem.Icon = Phone.Current.Resources.Reference(icon);
                ((Menu)menu).Items.Add(menuItem);
            }
        }
    }

    public class LayoutInflater
    {
        readonly Context context;
        public LayoutInflater(Context context) { this.context = context; }
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// Returns the inflated view even when it is attached, where Android returns the root, and
        /// the root's layout parameters are not applied.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(Phone.Current.Resources.Xml(resource).Root);
            if (attachToRoot) root.AddView(view);
            return view;
        }

        View Build(System.Xml.Linq.XElement element)
        {
            var attrs = new Attributes(element);
            View view;
            // The fragment is found by its simple class name among this assembly's types and only
            // constructed, with none of Android's fragment manager or lifecycle calls.
            if (element.Name.LocalName == "fragment")
                view = new FragmentView(context, attrs.GetAttributeValue(Attributes.Android, "name") ?? (string)element.Attribute("class"));
            else
                view = (View)Activator.CreateInstance(Phone.Current.ViewType(element.Name.LocalName), context, attrs);
            attrs.Apply(view);
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Build(child));
            return view;
        }
    }

    /// <summary>A layout element's attributes, as the views read them.</summary>
    class Attributes : IAttributeSet
    {
        public const string Android = "http://schemas.android.com/apk/res/android";
        readonly System.Xml.Linq.XElement element;
        public Attributes(System.Xml.Linq.XElement element) { this.element = element; }

        public string GetAttributeValue(string ns, string name) => (string)element.Attribute(System.Xml.Linq.XName.Get(name, ns ?? ""));

        public void Apply(View view)
        {
            var resources = Phone.Current.Resources;
            var id = GetAttributeValue(Android, "id");
            if (id != null) view.Id = resources.Id(id);
            var visibility = GetAttributeValue(Android, "visibility");
            if (visibility != null) view.Visibility = Enum.Parse<ViewStates>(visibility, true);
            var background = GetAttributeValue(Android, "background");
            if (background != null && background.StartsWith("@drawable/")) view.SetBackgroundResource(resources.Id(background));
            if (view is Widget.TextView text)
            {
                text.Text = resources.Text(GetAttributeValue(Android, "text")) ?? "";
                var maxLines = GetAttributeValue(Android, "maxLines");
                if (maxLines != null) text.SetMaxLines(int.Parse(maxLines));
            }
            if (view is Widget.CompoundButton button) button.Checked = GetAttributeValue(Android, "checked") == "true";
        }
    }

    /// <summary>A &lt;fragment&gt; of a layout: holds the fragment its class names.</summary>
    class FragmentView : ViewGroup
    {
        public FragmentView(Context context, string className) : base(context)
        {
            var simple = className.Substring(className.LastIndexOf('.') + 1);
            Fragment = (App.Fragment)Activator.CreateInstance(typeof(FragmentView).Assembly.GetTypes().First(t => t.Name == simple && typeof(App.Fragment).IsAssignableFrom(t)));
        }

        public App.Fragment Fragment { get; }
    }
}

namespace Android.Views.Animations
{
    public class Animation
    {
        internal string Name;
        public long Duration { get; set; }
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        internal void End() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs());

        public class AnimationEndEventArgs : EventArgs { }
    }

    public static class AnimationUtils
    {
        /// <summary>Reads the anim resource: its name and its duration.</summary>
        public static Animation LoadAnimation(Context context, int id)
        {
            var root = Phone.Current.Resources.Xml(id).Root;
            var duration = root.DescendantsAndSelf().Select(e => (string)e.Attribute(System.Xml.Linq.XName.Get("duration", Android.Views.Attributes.Android))).FirstOrDefault(d => d != null);
            return new Animation { Name = Phone.Current.Resources.Name(id), Duration = long.Parse(duration ?? "0") };
        }
    }
}

namespace Android.Webkit
{
    public class WebSettings
    {
        public bool LoadWithOverviewMode { get; set; }
        public bool UseWideViewPort { get; set; }
    }

    public class WebView : Android.Views.View
    {
        public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        /// <summary>
        /// Only records the address, and nothing loads.
        /// </summary>
        public void LoadUrl(string url) { Url = url; }
        internal override string Describe() => base.Describe() + " url=" + Url;
    }
}
