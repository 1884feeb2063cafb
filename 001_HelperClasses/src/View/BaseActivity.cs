/*
 * Supplies the shared setup for the app's screens: each subclass provides a layout resource and an
 * action-bar setup, and OnCreate inflates that layout, binds the toolbar, tints the status bar and
 * tries to store a device id in the Validation singleton. On Android M and later the id is read
 * only when READ_PHONE_STATE is already granted; otherwise a request with code 1 is raised and the
 * id stays unset here. The toast and overlay helpers act on views that each subclass layout is
 * expected to contain.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Square.Picasso;
using Android.Webkit;
using UK.CO.Chrisjenx.Calligraphy;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

namespace GARVILIO
{
	public abstract class BaseActivity : ActionBarActivity
	{
        /// <summary>
        /// Holds the permission string last checked; OnCreate sets it, and subclasses overwrite it
        /// before their own checks.
        /// </summary>
        protected string permission;

        protected abstract int LayoutResource { get; }

        /// <summary>
        /// Sets the action bar.
        /// </summary>
        protected abstract void setActionBar();

        protected IMenuItem toolbarTitle { get; set; }

        public Android.Support.V7.Widget.Toolbar Toolbar { set; get; }
        /// <summary>
        /// Write-only, and it dereferences Toolbar without a null check, so it needs a layout that
        /// contains the toolbar.
        /// </summary>
        protected int ActionBarIcon
        {
            set
            {
                Toolbar.SetNavigationIcon(value);
            }
        }

        public ConnectivityManager connectivityManager
        {
            get
            {
                return (ConnectivityManager) GetSystemService(Context.ConnectivityService);
            }
        }

        /// <summary>
        /// Queries ConnectivityManager on every read; Android returns null here when there is no
        /// active network, so callers must check for null.
        /// </summary>
        public NetworkInfo activeConnection { get {return connectivityManager.ActiveNetworkInfo;} }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Xamarin.Facebook.FacebookSdk.SdkInitialize(this);
            SetContentView(LayoutResource);

            // The layout may lack a toolbar, in which case no support action bar is set from it.
            Toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

            if (Toolbar != null)
                SetSupportActionBar(Toolbar);
            // Called after SetSupportActionBar so subclass overrides can configure
            // SupportActionBar.
            setActionBar();
            LoadAnimation.setContext(this);

            // SetStatusBarColor exists from Lollipop, the first level above KitKat; the
            // translucent flag is cleared so the colour is visible.
            if (Build.VERSION.SdkInt > BuildVersionCodes.Kitkat)
            {
                // Colored status bar
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                Window.SetStatusBarColor(Resources.GetColor(Resource.Color.overlayColor));
            }

            permission = "android.permission.READ_PHONE_STATE";
            // Below M the permission is granted at install, so the id can be read at once.
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                // Only fills an empty value, so an id stored on an earlier launch is reused.
                if (Validation.getInstance(this).DeviceID == null) {
					Validation.getInstance(this).DeviceID = Validation.getInstance(this).GetDeviceID(this);
				}
            }
            else
            {
                if (CheckCallingOrSelfPermission(permission) != Permission.Granted)
                {
                    string[] permissions = {
                        "android.permission.READ_PHONE_STATE"
                        };
                    // Uses request code 1; the result goes to the subclass's
                    // OnRequestPermissionsResult, if it implements one.
                    ActivityCompat.RequestPermissions(this, permissions, 1);
                }
                else
                {
                    if (Validation.getInstance(this).DeviceID == null) {
						Validation.getInstance(this).DeviceID = Validation.getInstance(this).GetDeviceID(this);
					}
                }
            }
        }

        protected override void AttachBaseContext(Context @base)
        {
            // Wraps the context with Calligraphy so custom fonts apply to views inflated by this
            // activity.
            base.AttachBaseContext(CalligraphyContextWrapper.Wrap(@base));
        }

        /// <summary>
        /// Show Toast message
        /// </summary>
        /// <param name="message"></param>
        protected void showToast(string message)
        {
            Toast toast = Toast.MakeText(this, message, ToastLength.Long);
            toast.SetGravity(GravityFlags.Center, 0, 0);
            toast.Show();
        }

        /// <summary>
        /// Show Black screen behind an active request
        /// </summary>
        protected void animateBackgroundBlack()
        {
            LinearLayout layoutAnimating = FindViewById<LinearLayout>(Resource.Id.layout_animating);
            LinearLayout blackContainer = FindViewById<LinearLayout>(Resource.Id.black_container);
            // Both overlay helpers need layout_animating and black_container in the current layout
            // and differ only in which LoadAnimation method they call.
            LoadAnimation.LoadBackgroudAnimationBlack(layoutAnimating, blackContainer);
        }

        /// <summary>
        /// Show White screen behind an active request
        /// </summary>
        protected void animateBackgroundWhite()
        {
            LinearLayout layoutAnimating = FindViewById<LinearLayout>(Resource.Id.layout_animating);
            LinearLayout blackContainer = FindViewById<LinearLayout>(Resource.Id.black_container);
            LoadAnimation.LoadBackgroudAnimationWhite(layoutAnimating, blackContainer);
        }
    }
}
