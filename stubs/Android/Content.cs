// Stand-in for Mono.Android: contexts, intents, preferences and the platform's small types.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Android.App;
using Android.StandIn;

namespace Java.Lang
{
    public class Object { }

    public interface ICharSequence { }

    public static class Integer
    {
        /// <summary>
        /// In this stub, bad input throws FormatException from int.Parse, where Java throws
        /// NumberFormatException.
        /// </summary>
        public static int ParseInt(string s) => int.Parse(s);
    }
}

namespace Java.IO
{
    public class File
    {
        public File(File parent, string name) { AbsolutePath = Path.Combine(parent.AbsolutePath, name); }
        public File(string path) { AbsolutePath = path; }
        public string AbsolutePath { get; }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION";
            public const string AccessCoarseLocation = "android.permission.ACCESS_COARSE_LOCATION";
        }
    }

    public static class Resource
    {
        public static class Id
        {
            public const int Home = 16908332;
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string text) => new Uri(text);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => text;
    }

    public class NetworkInfo
    {
        /// <summary>
        /// In this stub, the network always reports as connected, whatever the state; Android
        /// reflects the real connection.
        /// </summary>
        public bool IsConnected => true;
    }

    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo { get; } = new NetworkInfo();
    }
}

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { Kitkat = 19, M = 23 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// In this stub, the SDK level is fixed at M (23), so every version check sees that
            /// level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
        }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory
        {
            get { return new Java.IO.File(Directory.CreateDirectory(Path.Combine(Phone.Current.DataFolder, "sdcard")).FullName); }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
}

namespace Android.Content
{
    public enum FileCreationMode { Private = 0 }

    public class Context : Java.Lang.Object
    {
        public const string LocationService = "location";
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";

        public virtual Android.Content.Res.Resources Resources => Phone.Current.Resources;

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual object GetSystemService(string name) => Phone.Current.Service(name);

        public virtual void StartActivity(Intent intent) => Phone.Current.StartActivity(intent);

        /// <summary>
        /// In this stub, a permission listed in the manifest counts as granted, with no runtime
        /// grant as Android needs from M on.
        /// </summary>
        public Android.Content.PM.Permission CheckCallingOrSelfPermission(string permission) =>
            Phone.Current.Granted(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;

        /// <summary>
        /// In this stub, each call builds a new object that reads the file afresh, so two calls
        /// with the same name do not share unsaved values; Android returns one shared instance per
        /// name.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => new SharedPreferences(name);
    }

    public class ContextWrapper : Context
    {
        public Context BaseContext { get; private set; }

        protected virtual void AttachBaseContext(Context @base) { BaseContext = @base; }

        internal void Attach(Context @base) => AttachBaseContext(@base);
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraTitle = "android.intent.extra.TITLE";

        public Intent(Context context, Type type) { Component = type; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }

        public Type Component { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }
        public string Package { get; private set; }
        public string Type { get; private set; }
        public Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, Android.Net.Uri value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, Intent value) { Extras[name] = value; return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent SetType(string type) { Type = type; return this; }

        public string GetStringExtra(string name) => Extras.TryGetValue(name, out var v) ? v as string : null;
        public int GetIntExtra(string name, int defaultValue) => Extras.TryGetValue(name, out var v) && v is int i ? i : defaultValue;

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        public override string ToString() =>
            string.Join(" ", new[] { Action, Data?.ToString(), Package, Type }.Where(s => s != null)
                .Concat(Extras.Select(e => e.Key.Replace("android.intent.extra.", "") + "=" + e.Value)));
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        bool Commit();
    }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    /// <summary>Preferences kept as a JSON file in the phone's data folder.</summary>
    class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        readonly string file;
        readonly Dictionary<string, JsonElement> values;

        public SharedPreferences(string name)
        {
            file = Path.Combine(Directory.CreateDirectory(Path.Combine(Phone.Current.DataFolder, "shared_prefs")).FullName, name + ".json");
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
        }

        public string GetString(string key, string defValue) => values.TryGetValue(key, out var v) ? v.GetString() : defValue;
        public bool GetBoolean(string key, bool defValue) => values.TryGetValue(key, out var v) ? v.GetBoolean() : defValue;
        /// <summary>
        /// In this stub, the editor is the preferences object itself, so puts are visible to reads
        /// before Commit; on Android, uncommitted edits stay invisible.
        /// </summary>
        public ISharedPreferencesEditor Edit() => this;
        public ISharedPreferencesEditor PutString(string key, string value) { values[key] = JsonSerializer.SerializeToElement(value); return this; }
        public ISharedPreferencesEditor PutBoolean(string key, bool value) { values[key] = JsonSerializer.SerializeToElement(value); return this; }

        public bool Commit()
        {
            File.WriteAllText(file, JsonSerializer.Serialize(values));
            return true;
        }
    }
}

namespace Android.Telephony
{
    public class TelephonyManager
    {
        public string DeviceId => Phone.Current.DeviceId;
    }
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
        public static BluetoothAdapter DefaultAdapter => Phone.Current.Bluetooth;
        public bool IsEnabled { get; private set; }
        /// <summary>
        /// In this stub, enabling takes effect at once; on Android, enable only starts the process
        /// and IsEnabled turns true later.
        /// </summary>
        public bool Enable() { IsEnabled = true; return true; }
        public bool Disable() { IsEnabled = false; return true; }
    }
}

namespace Android.Locations
{
    public enum Accuracy { Fine = 1, Coarse = 2 }
    public enum Power { Low = 1, Medium = 2, High = 3 }
    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    public class Location
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class Criteria
    {
        public Accuracy Accuracy { get; set; }
        public Power PowerRequirement { get; set; }
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras);
    }

    /// <summary>GPS is on; the phone's fix goes to a listener each time it registers (as on Android, one registered twice is held once).</summary>
    public class LocationManager
    {
        public const string GpsProvider = "gps";
        internal readonly List<ILocationListener> listeners = new List<ILocationListener>();

        public bool IsProviderEnabled(string provider) => provider == GpsProvider;
        public string GetBestProvider(Criteria criteria, bool enabledOnly) => GpsProvider;

        /// <summary>
        /// In this stub, minTime and minDistance are ignored, and the current position is delivered
        /// synchronously inside this call; Android delivers updates later through the looper.
        /// </summary>
        public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
        {
            if (!listeners.Contains(listener)) listeners.Add(listener);
            if (Phone.Current.Fix != null)
                listener.OnLocationChanged(new Location(provider) { Latitude = Phone.Current.Fix.Value.lat, Longitude = Phone.Current.Fix.Value.lon });
        }

        public void RemoveUpdates(ILocationListener listener) => listeners.Remove(listener);
    }
}
