// Stand-in for Mono.Android's Android.App and the AppCompat activity: lifecycle hooks the phone calls.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : ContextWrapper
    {
        public Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public MenuInflater MenuInflater => new MenuInflater();
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public FragmentManager FragmentManager => new FragmentManager(this);
        internal Menu Menu { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnDestroy() { }
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();

        public void Finish() => Phone.Current.Finish(this);
        public void SetContentView(int layoutResId) => Window.DecorView.SetContent(LayoutInflater.Inflate(layoutResId, null));
        public T FindViewById<T>(int id) where T : View => (T)Window.DecorView.FindViewById(id);
        public void RunOnUiThread(Action action) => Phone.Current.Looper.Post(action);
        /// <summary>
        /// In this stub, no transition is played and both ids are only looked up; Android animates
        /// the switch between screens.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { Resources.Name(enterAnim); Resources.Name(exitAnim); }

        internal void Create(Intent intent)
        {
            Intent = intent;
            Attach(Phone.Current.Context);
            OnCreate(null);
            OnStart();
            OnResume();
            Menu = new Menu();
            OnCreateOptionsMenu(Menu);
        }

        internal void Pause() => OnPause();
        /// <summary>
        /// In this stub, OnStart and OnResume run after a pause, and no OnStop or OnRestart is ever
        /// called; Android stops a covered activity and then calls onRestart, onStart and onResume.
        /// </summary>
        internal void Resume() { OnStart(); OnResume(); }
        internal void Destroy() => OnDestroy();
    }

    public class Fragment : Java.Lang.Object { }

    public class FragmentManager
    {
        readonly Activity activity;
        internal FragmentManager(Activity activity) { this.activity = activity; }
        public Fragment FindFragmentById(int id) => (activity.Window.DecorView.FindViewById(id) as FragmentView)?.Fragment;
    }

    public class Dialog
    {
        /// <summary>
        /// In this stub, Show only records the dialog in the phone's list, and only an AlertDialog
        /// passes the cast; Android's Dialog shows any dialog on screen.
        /// </summary>
        public virtual void Show() => Phone.Current.Dialogs.Add((AlertDialog)this);
        public void Dismiss() => Phone.Current.Dialogs.Remove((AlertDialog)this);
    }

    public class DialogClickEventArgs : EventArgs { }

    public class AlertDialog : Dialog
    {
        internal string Title;
        internal (string text, EventHandler<DialogClickEventArgs> handler) Positive, Negative;

        /// <summary>Answers the dialog as a person would, by its positive or negative button.</summary>
        internal void Answer(bool ok)
        {
            Dismiss();
            (ok ? Positive : Negative).handler?.Invoke(this, new DialogClickEventArgs());
        }

        public override string ToString() => Title + " [" + Positive.text + "] [" + Negative.text + "]";

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();
            public Builder(Context context, int themeResId) { context.Resources.Name(themeResId); }
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Positive = (text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.Negative = (text, handler); return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, UpdateCurrent = 134217728 }

    /// <summary>As on Android, asking again for a pending intent like one still held (same request code, activity,
    /// action and data) gives that one, with its first extras unless UpdateCurrent; a OneShot one is let go when sent.</summary>
    public class PendingIntent
    {
        internal Intent Intent;
        string key;
        bool oneShot;

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var key = requestCode + " " + intent.Component + " " + intent.Action + " " + intent.Data;
            if (!Phone.Current.PendingIntents.TryGetValue(key, out var pending))
                Phone.Current.PendingIntents[key] = pending = new PendingIntent { Intent = intent, key = key, oneShot = flags.HasFlag(PendingIntentFlags.OneShot) };
            else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                pending.Intent = intent;
            return pending;
        }

        internal Intent Send()
        {
            if (oneShot) Phone.Current.PendingIntents.Remove(key);
            return Intent;
        }
    }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2, All = -1 }

    public class Notification
    {
        internal string Title, Text;
        internal PendingIntent ContentIntent;
        internal bool AutoCancel;

        public override string ToString() => Title + ": " + Text;

        public class Builder
        {
            readonly Notification n = new Notification();
            readonly Context context;
            public Builder(Context context) { this.context = context; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetContentTitle(string title) { n.Title = title; return this; }
            public Builder SetContentText(string text) { n.Text = text; return this; }
            /// <summary>
            /// The defaults are ignored here, so no sound or vibration is set, unlike Android's
            /// builder.
            /// </summary>
            public Builder SetDefaults(NotificationDefaults defaults) => this;
            public Builder SetSmallIcon(int icon) { context.Resources.Name(icon); return this; }
            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Notification Build() => n;
        }
    }

    /// <summary>Keeps the posted notifications by id, as the status bar shows them.</summary>
    public class NotificationManager
    {
        internal readonly SortedDictionary<int, Notification> Posted = new SortedDictionary<int, Notification>();
        public void Notify(int id, Notification notification) => Posted[id] = notification;
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public interface IOnRequestPermissionsResultCallback
        {
            void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults);
        }

        /// <summary>Answers as the manifest allows, later on the main looper.</summary>
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            // In this stub, the answer comes from the manifest with no prompt, and only activities
            // that implement the callback interface hear it; Android asks the user for runtime
            // permissions.
            var results = Array.ConvertAll(permissions, p => activity.CheckCallingOrSelfPermission(p));
            if (activity is IOnRequestPermissionsResultCallback callback)
                Phone.Current.Looper.Post(() => callback.OnRequestPermissionsResult(requestCode, permissions, results));
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar
    {
        public string Title { get; set; }
        /// <summary>
        /// In this stub, background and home-up settings are dropped, while on Android they change
        /// the bar.
        /// </summary>
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { }
        public void SetDisplayHomeAsUpEnabled(bool enabled) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetHomeAsUpIndicator(int resId) => Phone.Current.Resources.Name(resId);
    }

    public class AppCompatActivity : Android.App.Activity
    {
        public ActionBar SupportActionBar { get; } = new ActionBar();
        /// <summary>
        /// The toolbar is ignored here; Android makes it the activity's action bar.
        /// </summary>
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) { }
    }

    public class ActionBarActivity : AppCompatActivity { }
}
