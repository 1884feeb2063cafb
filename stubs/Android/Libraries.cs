// Stand-ins for Google Play services Maps, Picasso, Calligraphy and the Facebook SDK: they record what the
// app asks of them (a map's camera, markers and polylines; the image Picasso should load) and do no rendering.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;
using Android.Widget;

namespace Android.Gms.Maps.Model
{
    public class LatLng
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        public override string ToString() => Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    public class BitmapDescriptor
    {
        internal string Name;
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId) => new BitmapDescriptor { Name = Phone.Current.Resources.Name(resourceId) };
    }

    public class MarkerOptions
    {
        internal LatLng Position;
        internal string Title;
        internal BitmapDescriptor Icon;
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }

    public class Marker
    {
        internal Marker(string id, MarkerOptions options) { Id = id; Position = options.Position; Title = options.Title; }
        public string Id { get; }
        public LatLng Position { get; }
        public string Title { get; }
        internal bool InfoWindowShown;
        public void ShowInfoWindow() { InfoWindowShown = true; }
        public override string ToString() => Id + " " + Position + (Title == null ? "" : " \"" + Title + "\"") + (InfoWindowShown ? " (info window)" : "");
    }

    public class PolylineOptions
    {
        internal readonly List<LatLng> Points = new List<LatLng>();
        /// <summary>
        /// The color is dropped and the options come back unchanged, while Google Maps'
        /// PolylineOptions sets the line's color.
        /// </summary>
        public PolylineOptions InvokeColor(int color) => this;
        public PolylineOptions Add(params LatLng[] points) { Points.AddRange(points); return this; }
    }

    public class Polyline
    {
        internal PolylineOptions Options;
        public override string ToString() => string.Join(" ", Options.Points);
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public interface IOnMapReadyCallback
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public class CameraUpdate
    {
        internal LatLng Target;
        internal float Zoom;
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate { Target = latLng, Zoom = zoom };
    }

    public class MapFragment : Android.App.Fragment
    {
        internal GoogleMap Map;

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            Map = Map ?? new GoogleMap();
            Phone.Current.Looper.Post(() => callback.OnMapReady(Map));
        }
    }

    /// <summary>Records the camera, markers (m0, m1, … in the order added) and polylines; the phone taps it.</summary>
    public class GoogleMap
    {
        internal readonly List<Marker> Markers = new List<Marker>();
        internal readonly List<Polyline> Polylines = new List<Polyline>();
        internal CameraUpdate Camera;

        public bool MyLocationEnabled { get; set; }
        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        public event EventHandler<MapClickEventArgs> MapClick;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;

        public void MoveCamera(CameraUpdate update) { Camera = update; }

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker("m" + Markers.Count, options);
            Markers.Add(marker);
            return marker;
        }

        public Polyline AddPolyline(PolylineOptions options)
        {
            var line = new Polyline { Options = options };
            Polylines.Add(line);
            return line;
        }

        internal void TapMarker(int n)
        {
            if (MarkerClick == null) Markers[n].ShowInfoWindow();
            else MarkerClick(this, new MarkerClickEventArgs(Markers[n]));
        }

        internal void TapMap() => MapClick?.Invoke(this, new MapClickEventArgs(Camera?.Target));
        internal void TapInfoWindow(int n) => InfoWindowClick?.Invoke(this, new InfoWindowClickEventArgs(Markers[n]));

        internal IEnumerable<string> Describe() =>
            new[] { "camera " + Camera?.Target + " zoom " + Camera?.Zoom }.Concat(Markers.Select(m => "marker " + m)).Concat(Polylines.Select(p => "polyline " + p));

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }

        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point) { Point = point; }
            public LatLng Point { get; }
        }

        public class InfoWindowClickEventArgs : EventArgs
        {
            public InfoWindowClickEventArgs(Marker marker) { Marker = marker; }
            public Marker Marker { get; }
        }
    }
}

namespace Square.Picasso
{
    public interface ITransformation
    {
        string Key { get; }
        Android.Graphics.Bitmap Transform(Android.Graphics.Bitmap source);
    }

    public class Picasso
    {
        /// <summary>
        /// Each call gives a new instance, where Picasso's With returns one shared instance.
        /// </summary>
        public static Picasso With(Context context) => new Picasso();

        public RequestCreator Load(string path) =>
            path != null && path.Trim().Length == 0 ? throw new ArgumentException("Path must not be empty.") : new RequestCreator(path ?? "nothing");

        public RequestCreator Load(int resourceId) => new RequestCreator("@" + Phone.Current.Resources.Name(resourceId));
    }

    /// <summary>Records on the target what it should show; nothing is downloaded.</summary>
    public class RequestCreator
    {
        readonly List<string> parts = new List<string>();
        internal RequestCreator(string source) { parts.Add(source); }
        /// <summary>
        /// CenterCrop, Fit and Resize record nothing here, while Picasso changes how the loaded
        /// image is sized.
        /// </summary>
        public RequestCreator CenterCrop() => this;
        public RequestCreator Fit() => this;
        public RequestCreator Resize(int targetWidth, int targetHeight) => this;
        public RequestCreator Placeholder(int placeholderResId) { parts.Add("placeholder=@" + Phone.Current.Resources.Name(placeholderResId)); return this; }
        public RequestCreator Transform(ITransformation transformation) { parts.Add("transform=" + transformation.Key); return this; }
        public void Into(ImageView target) { target.Shows = string.Join(" ", parts); }
    }
}

namespace UK.CO.Chrisjenx.Calligraphy
{
    public static class CalligraphyContextWrapper
    {
        /// <summary>
        /// The context comes back unwrapped, so Calligraphy's font injection never happens.
        /// </summary>
        public static Context Wrap(Context @base) => @base;
    }
}

namespace Xamarin.Facebook
{
    public static class FacebookSdk
    {
        /// <summary>
        /// Does nothing here, unlike the Facebook SDK, which sets itself up.
        /// </summary>
        public static void SdkInitialize(Context context) { }
    }

    public interface ICallbackManager { }

    public static class CallbackManagerFactory
    {
        class CallbackManager : ICallbackManager { }
        public static ICallbackManager Create() => new CallbackManager();
    }

    public interface IFacebookCallback
    {
        void OnSuccess(Java.Lang.Object result);
        void OnCancel();
        void OnError(FacebookException error);
    }

    public class FacebookException : Exception { }

    public class AccessToken
    {
        internal AccessToken(string userId) { UserId = userId; }
        public string UserId { get; }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        internal LoginResult(AccessToken token) { AccessToken = token; }
        public AccessToken AccessToken { get; }
    }

    /// <summary>Signs in the account the phone was given; without one the person cancels.</summary>
    public class LoginManager
    {
        IFacebookCallback callback;
        public static LoginManager Instance { get; } = new LoginManager();
        /// <summary>
        /// The callback manager is ignored and the result goes straight to the callback, while the
        /// Facebook SDK delivers it through that manager from the activity's result.
        /// </summary>
        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback) { this.callback = callback; }

        /// <summary>
        /// The activity and the permissions are ignored, and no login screen is shown.
        /// </summary>
        public void LogInWithReadPermissions(Android.App.Activity activity, ICollection<string> permissions) => Phone.Current.Looper.Post(() =>
        {
            if (Phone.Current.FacebookUser != null) callback.OnSuccess(new LoginResult(new AccessToken(Phone.Current.FacebookUser)));
            else callback.OnCancel();
        });
    }
}
