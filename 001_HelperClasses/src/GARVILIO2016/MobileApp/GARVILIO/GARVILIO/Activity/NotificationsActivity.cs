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

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ListView list = FindViewById<ListView>(Resource.Id.listinglist);
            TextView nodata = FindViewById<TextView>(Resource.Id.textShowNoData);
            LinearLayout layoutAnimating = FindViewById<LinearLayout>(Resource.Id.layout_animating);

            animateBackgroundWhite();
            List<smartSpace> messages = await DataPool.getInstance(this).getNotifications();
            layoutAnimating.Visibility = ViewStates.Gone;

            list.Adapter = new NotificationAdapter(this, messages);
            if (messages.Count == 0)
            {
                nodata.Visibility = ViewStates.Visible;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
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

        /// <summary>
        /// A row per message
        /// </summary>
        private class NotificationAdapter : BaseAdapter
        {
            private Activity context;
            private List<smartSpace> messages;

            public NotificationAdapter(Activity _context, List<smartSpace> _messages)
            {
                context = _context;
                messages = _messages;
            }

            public override int Count
            {
                get { return messages.Count; }
            }

            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                return messages[position].id;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                View view = context.LayoutInflater.Inflate(Resource.Layout.notification_row, parent, false);
                view.FindViewById<TextView>(Resource.Id.notificationName).Text = messages[position].name;
                view.FindViewById<TextView>(Resource.Id.notificationMessage).Text = messages[position].message;
                view.FindViewById<TextView>(Resource.Id.notificationDate).Text = messages[position].date.ToString("d MMM yyyy HH:mm", CultureInfo.InvariantCulture);
                return view;
            }
        }
    }
}
