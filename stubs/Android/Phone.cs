// The phone of the Android stand-in: the app process (activities and their back stack), the main looper, the
// device's services, and the driver that tests and stubs/Device use to act on the screen as a person would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace Android.StandIn
{
    /// <summary>The main looper: activity code runs here; the driver runs it until idle.</summary>
    public class Looper : SynchronizationContext
    {
        readonly System.Collections.Concurrent.BlockingCollection<Action> queue = new System.Collections.Concurrent.BlockingCollection<Action>();
        int pending;

        public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => d(state);
        public void Post(Action action) => queue.Add(action);
        public override void OperationStarted() => Interlocked.Increment(ref pending);

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref pending);
            queue.Add(() => { });
        }

        /// <summary>Runs queued work until nothing is queued and no async-void operation is pending;
        /// what the app throws here is a crash, and comes out to the caller.</summary>
        public void RunUntilIdle()
        {
            var outer = Current;
            SetSynchronizationContext(this);
            try
            {
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (true)
                {
                    if (queue.TryTake(out var work, Volatile.Read(ref pending) > 0 ? 50 : 0)) work();
                    else if (Volatile.Read(ref pending) == 0) return;
                    else if (DateTime.UtcNow > deadline) throw new TimeoutException("The main looper did not go idle.");
                }
            }
            finally
            {
                SetSynchronizationContext(outer);
            }
        }
    }

    public class Phone
    {
        readonly Assembly app;
        readonly HashSet<string> permissions;
        readonly NotificationManager notifications = new NotificationManager();
        readonly Android.Locations.LocationManager location = new Android.Locations.LocationManager();
        readonly Android.Net.ConnectivityManager connectivity = new Android.Net.ConnectivityManager();
        readonly Android.Telephony.TelephonyManager telephony = new Android.Telephony.TelephonyManager();

        public static Phone Current { get; private set; }

        /// <summary>A phone with the app installed, keeping its data (preferences, files) in dataFolder.</summary>
        public Phone(Assembly app, string dataFolder)
        {
            this.app = app;
            DataFolder = dataFolder;
            Current = this;
            var folder = Path.GetDirectoryName(app.Location);
            var designer = app.GetCustomAttribute<Android.Runtime.ResourceDesignerAttribute>();
            Resources = new Android.Content.Res.Resources(app.GetType(designer.FullName), Path.Combine(folder, "Resources"));
            XNamespace android = Android.Views.Attributes.Android;
            permissions = XDocument.Load(Path.Combine(folder, "Properties", "AndroidManifest.xml")).Descendants("uses-permission")
                .Select(p => (string)p.Attribute(android + "name")).ToHashSet();
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateDirectory(Path.Combine(dataFolder, "files")).FullName);
            // In this stub, the culture is fixed to en-GB for every thread, instead of following a
            // user setting as on a device.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-GB");
        }

        public string DataFolder { get; }
        public string DeviceId { get; set; } = "358240051111110";
        /// <summary>The GPS fix the phone reports, if it has one.</summary>
        public (double lat, double lon)? Fix { get; set; }
        /// <summary>The Facebook account signed in on the phone, if any.</summary>
        public string FacebookUser { get; set; }
        public Android.Bluetooth.BluetoothAdapter Bluetooth { get; } = new Android.Bluetooth.BluetoothAdapter();
        public Android.Content.Res.Resources Resources { get; }
        public Looper Looper { get; } = new Looper();
        public Context Context { get; } = new Context();
        public List<Activity> Stack { get; } = new List<Activity>();
        public List<Intent> Externals { get; } = new List<Intent>();
        public List<string> Toasts { get; } = new List<string>();
        public List<AlertDialog> Dialogs { get; } = new List<AlertDialog>();
        internal List<(View view, Android.Views.Animations.Animation animation)> Animating { get; } = new List<(View, Android.Views.Animations.Animation)>();
        internal Dictionary<string, PendingIntent> PendingIntents { get; } = new Dictionary<string, PendingIntent>();

        public Activity Top => Stack.LastOrDefault();
        public IList<Notification> Notifications => notifications.Posted.Values.ToList();

        internal object Service(string name) => name switch
        {
            Context.LocationService => location,
            Context.ConnectivityService => connectivity,
            Context.NotificationService => notifications,
            Context.TelephonyService => telephony,
            _ => null
        };

        internal bool Granted(string permission) => permissions.Contains(permission);

        internal Type ViewType(string element) =>
            (element.Contains('.')
                ? app.GetTypes().Concat(typeof(Phone).Assembly.GetTypes()).FirstOrDefault(t => string.Equals(t.FullName, element, StringComparison.OrdinalIgnoreCase))
                : typeof(Phone).Assembly.GetTypes().FirstOrDefault(t => t.Name == element && t.IsPublic && t.IsSubclassOf(typeof(Java.Lang.Object))))
            ?? throw new InvalidOperationException("No view class for <" + element + ">");

        internal void StartActivity(Intent intent) => Looper.Post(() =>
        {
            // In this stub, an intent with no component, or one naming another assembly's type, is
            // only recorded in Externals; Android would open a matching app or throw
            // ActivityNotFoundException.
            if (intent.Component == null || intent.Component.Assembly != app)
            {
                Externals.Add(intent);
                return;
            }
            // Only OnPause is called on the covered activity; Android would also stop it once the
            // new screen covers it.
            Top?.Pause();
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            Stack.Add(activity);
            activity.Create(intent);
        });

        internal void Finish(Activity activity) => Looper.Post(() =>
        {
            if (!Stack.Contains(activity)) return;
            var wasTop = activity == Top;
            Stack.Remove(activity);
            if (wasTop) activity.Pause();
            activity.Destroy();
            if (wasTop) Top?.Resume();
        });

        // ---------------------------------------------------------------- the driver

        /// <summary>Starts the app anew (a new process: its static state reset) with the intent, or its launcher.</summary>
        public void Launch(Intent intent = null)
        {
            foreach (var type in app.GetTypes().Where(t => !t.Name.Contains('<') && !t.ContainsGenericParameters))
            {
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(f => !f.IsLiteral && !f.IsInitOnly))
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                type.TypeInitializer?.Invoke(null, null);
            }
            Stack.Clear();
            Dialogs.Clear();
            Animating.Clear();
            var launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Do(() => StartActivity(intent ?? new Intent(Context, launcher)));
        }

        /// <summary>Runs the action on the main looper, then lets the app settle: idle, one animation frame, idle.</summary>
        public void Do(Action action)
        {
            Looper.Post(action);
            Looper.RunUntilIdle();
            if (Animating.Count > 0) Frame();
        }

        /// <summary>Advances animations by one frame: each running animation ends.</summary>
        public void Frame()
        {
            var running = Animating.ToList();
            Animating.Clear();
            // In this stub, each running animation is ended in a single frame instead of being
            // played over time, and one whose view has since taken another animation is skipped.
            Looper.Post(() => running.Where(r => r.view.Animation == r.animation).ToList().ForEach(r => r.animation.End()));
            Looper.RunUntilIdle();
        }

        /// <summary>The visible view with this id name on the top activity's screen.</summary>
        public T View<T>(string id) where T : View =>
            (T)Shown().FirstOrDefault(v => v.Id != -1 && Resources.Name(v.Id) == id) ?? throw new InvalidOperationException("No visible view #" + id + "\n" + Screen());

        public string Text(string id) => View<TextView>(id).Text;

        /// <summary>The name of the view's background resource, if it has one.</summary>
        public string Background(View view) => view.BackgroundResource == 0 ? null : Resources.Name(view.BackgroundResource);

        /// <summary>The texts of every visible text view with this id name, e.g. a column of a list's rows.</summary>
        public string[] Texts(string id) => Shown().OfType<TextView>().Where(v => v.Id != -1 && Resources.Name(v.Id) == id).Select(v => v.Text).ToArray();

        IEnumerable<View> Shown() => Top?.Window.DecorView.Shown() ?? Enumerable.Empty<View>();

        public void Tap(string id) => Do(() =>
        {
            var view = View<View>(id);
            if (!view.Clickable) throw new InvalidOperationException("#" + id + " does not respond to a tap");
            view.PerformClick();
        });

        public void Row(int n) => Do(() => Shown().OfType<AbsListView>().First().TapRow(n));

        public void Menu(string id) => Do(() =>
        {
            var item = id == "home" ? new MenuItem { ItemId = Android.Resource.Id.Home }
                : Top.Menu.Items.FirstOrDefault(i => i.IsVisible && i.IsEnabled && Resources.Name(i.ItemId) == id) ?? throw new InvalidOperationException("No menu item " + id);
            Top.OnOptionsItemSelected(item);
        });

        public void Back() => Do(() => Top.OnBackPressed());
        public void Type(string id, string text) => Do(() => View<EditText>(id).Text = text);
        public void Check(string id, bool on) => Do(() => View<CompoundButton>(id).Checked = on);
        public void Swipe(int page) => Do(() => Shown().OfType<Android.Support.V4.View.ViewPager>().First().CurrentItem = page);
        public void Marker(int n) => Do(() => Map.TapMarker(n));
        public void MapTap() => Do(() => Map.TapMap());
        public void Info(int n) => Do(() => Map.TapInfoWindow(n));
        public void Dialog(bool ok) => Do(() => Dialogs.Last().Answer(ok));

        public void Notification(int n) => Do(() =>
        {
            var posted = notifications.Posted.ElementAt(n);
            if (posted.Value.AutoCancel) notifications.Posted.Remove(posted.Key);
            StartActivity(posted.Value.ContentIntent.Send());
        });

        public GoogleMap Map => Shown().OfType<FragmentView>().Select(f => (f.Fragment as MapFragment)?.Map).FirstOrDefault(m => m != null);

        /// <summary>A text dump of what the phone shows.</summary>
        public string Screen()
        {
            var s = new StringBuilder();
            var top = Top;
            if (top != null)
            {
                s.AppendLine("activity " + top.GetType().Name + (top is Android.Support.V7.App.AppCompatActivity compat ? " title \"" + compat.SupportActionBar.Title + "\"" : ""));
                if (top.Menu != null)
                    foreach (var item in top.Menu.Items.Where(i => i.IsVisible)) s.AppendLine("menu " + item);
                foreach (var view in Shown().Where(v => v.Id != -1 || v is TextView || v is Android.Support.V4.View.ViewPager || (v as ImageView)?.Shows != null))
                {
                    int depth = 0;
                    for (var p = view.Parent; p != null; p = p.Parent) depth++;
                    s.Append(' ', depth).AppendLine(view.Describe());
                }
                foreach (var line in Map?.Describe() ?? Enumerable.Empty<string>()) s.AppendLine(line);
            }
            foreach (var dialog in Dialogs) s.AppendLine("dialog " + dialog);
            foreach (var toast in Toasts) s.AppendLine("toast " + toast);
            foreach (var notification in Notifications) s.AppendLine("notification " + notification);
            foreach (var intent in Externals) s.AppendLine("external " + intent);
            return s.ToString();
        }
    }
}
