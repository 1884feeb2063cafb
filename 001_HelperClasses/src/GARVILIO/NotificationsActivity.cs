/*
 * Shows the stored push messages in a list. OnCreate starts the white background animation and
 * awaits the messages from the DataPool instance. It then hides the loading layout and binds a
 * RowAdapter whose callback fills the three text views of each row, and shows the no-data text
 * when nothing came back. Home in the action bar acts as Back.
 */
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using WELMERIX;

namespace GARVILIO
{
    /// <summary>
    /// The festival's push messages: name, message and date each
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppThemeWhite", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NotificationsActivity : BaseActivity
    {
        protected override int LayoutResource
        {
            get { return Resource.Layout.notifications_page; }
        }

        /// <summary>
        /// Being async void, OnCreate returns to the framework at the await, and the rest runs when
        /// the messages arrive; an exception thrown after the await cannot be caught by the caller.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ListView list = FindViewById<ListView>(Resource.Id.listinglist);
            TextView nodata = FindViewById<TextView>(Resource.Id.textShowNoData);
            LinearLayout layoutAnimating = FindViewById<LinearLayout>(Resource.Id.layout_animating);

            animateBackgroundWhite();
            List<smartSpace> messages = await DataPool.getInstance(this).getNotifications();
            layoutAnimating.Visibility = ViewStates.Gone;

            list.Adapter = new RowAdapter<smartSpace>(this, messages, Resource.Layout.notification_row, (view, message) =>
            {
                view.FindViewById<TextView>(Resource.Id.notificationName).Text = message.name;
                view.FindViewById<TextView>(Resource.Id.notificationMessage).Text = message.message;
                // With the invariant culture this pattern gives the day without a leading zero,
                // the English abbreviated month, a four-digit year and a 24-hour time, whatever
                // the device language.
                view.FindViewById<TextView>(Resource.Id.notificationDate).Text = message.date.ToString("d MMM yyyy HH:mm", CultureInfo.InvariantCulture);
            });
            // An empty result still gets its empty adapter; the no-data text is only made visible
            // here and is never hidden again.
            if (messages.Count == 0)
            {
                nodata.Visibility = ViewStates.Visible;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Every item counts as handled, so items other than Home are swallowed without effect.
            if (item.ItemId == Android.Resource.Id.Home) OnBackPressed();
            return true;
        }

        protected override void setActionBar()
        {
            SupportActionBar.Title = "NOTIFICATIONS";
            SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.grey));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Mipmap.back_arrow);
        }
    }
}
