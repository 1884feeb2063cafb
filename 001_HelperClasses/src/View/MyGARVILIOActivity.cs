/*
 * Shows the user's recommended events in a list, and reloads them each time the screen comes back
 * to the front.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.Widget;

namespace GARVILIO
{
    /// <summary>
    /// The events this user recommended, most recommended first
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppThemeWhite", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MyGARVILIOActivity : BaseActivity
    {
        protected override int LayoutResource
        {
            get { return Resource.Layout.my_garvilio; }
        }

        protected override async void OnResume()
        {
            // Loading in OnResume rather than OnCreate picks up recommendation changes made while
            // the user was on another screen.
            base.OnResume();

            ListView list = FindViewById<ListView>(Resource.Id.listinglist);
            TextView nodata = FindViewById<TextView>(Resource.Id.textShowNoData);

            // The loaded list is also kept in the shared Events.eventsList, not only in the
            // adapter.
            Events.eventsList = await DataPool.getInstance(this).getMyRecommendations();
            list.Adapter = new ListAdapter(this, Events.eventsList);
            // The no-data text appears only when the list is empty.
            nodata.Visibility = Events.eventsList.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home acts as back, and every item is reported as handled.
            if (item.ItemId == Android.Resource.Id.Home) OnBackPressed();
            return true;
        }

        protected override void setActionBar()
        {
            SupportActionBar.Title = "MY GARVILIO";
            SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.actionBarWhiteDrawable));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_chevron_left_black_24dp);
        }
    }
}
