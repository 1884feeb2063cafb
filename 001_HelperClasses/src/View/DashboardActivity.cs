/*
 * Acts as the launcher screen: six tiles in the dashboard layout each open a section, and four of
 * them open the shared ListPageActivity, told apart only by a PageType extra. Before a list page
 * opens, the static filter state in FilterActivity is cleared so the list starts unfiltered. The
 * action bar uses a disabled menu item as its title, and the home button opens the menu screen
 * instead of going back.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using Java.Lang;
using Android.Content;

namespace GARVILIO
{
    [Activity(Label = "", Theme = "@style/AppThemeWhite", ScreenOrientation = ScreenOrientation.Portrait, MainLauncher = true)]
    public class DashboardActivity : BaseActivity, View.IOnClickListener
    {

        LinearLayout exhibitionContainer;
        LinearLayout RoutesContainer;
        LinearLayout MyGARVILIOContainer;
        LinearLayout FoodContainer;
        LinearLayout GARVILIOMusicContainer;
        LinearLayout activitiesContainer;


        /// <summary>
        /// BaseActivity.OnCreate must run first, because it inflates the layout that init searches.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Set our view from the "main" layout resource           
            base.OnCreate(savedInstanceState);

            init();
            setOnClickListener();           
        }

        /// <summary>
        /// Each lookup assumes its id exists in the dashboard layout; a missing id leaves that
        /// field null before setOnClickListener uses it.
        /// </summary>
        private void init()
        {
            exhibitionContainer = FindViewById<LinearLayout>(Resource.Id.exhibition_container);
            RoutesContainer = FindViewById<LinearLayout>(Resource.Id.routes_container);
            MyGARVILIOContainer = FindViewById<LinearLayout>(Resource.Id.myGARVILIO_container);
            FoodContainer = FindViewById<LinearLayout>(Resource.Id.food_container);
            GARVILIOMusicContainer = FindViewById<LinearLayout>(Resource.Id.garvilioMusic_container);
            activitiesContainer = FindViewById<LinearLayout>(Resource.Id.activities_container);

        }

        /// <summary>
        /// Runs inside BaseActivity.OnCreate, before init, so it must not touch the tile fields.
        /// </summary>
        protected override void setActionBar()
        {
            SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Color.white));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_back);
        }

        private void setOnClickListener()
        {
            exhibitionContainer.SetOnClickListener(this);
            RoutesContainer.SetOnClickListener(this);
            MyGARVILIOContainer.SetOnClickListener(this);
            FoodContainer.SetOnClickListener(this);
            GARVILIOMusicContainer.SetOnClickListener(this);
            activitiesContainer.SetOnClickListener(this);
        }

        /// <summary>
        /// One listener serves all six tiles and dispatches on the clicked view's id; ids not
        /// listed are ignored.
        /// </summary>
        public void OnClick(View v)
        {
            Intent intent;
            // For the list pages the PageType extra is the only difference, e.g. the food tile
            // sends "FOOD AND DRINKS".
            switch (v.Id)
            {
                case Resource.Id.exhibition_container:
                    intent = new Intent(this, typeof(ListPageActivity));
                    intent.PutExtra("PageType","EXHIBITIONS");
                    // filterDict and searchValue are static, so they outlive FilterActivity;
                    // resetting them keeps an earlier filter or search from carrying into the new
                    // list.
                    FilterActivity.filterDict = null;
                    FilterActivity.searchValue = null;
                    StartActivity(intent);
                    break;
                case Resource.Id.activities_container:
                    intent = new Intent(this, typeof(ListPageActivity));
                    intent.PutExtra("PageType", "ACTIVITIES");
                    FilterActivity.filterDict = null;
                    FilterActivity.searchValue = null;
                    StartActivity(intent);
                    break;
                case Resource.Id.garvilioMusic_container:
                    intent = new Intent(this, typeof(ListPageActivity));
                    intent.PutExtra("PageType", "GARVILIO MUSIC");
                    FilterActivity.filterDict = null;
                    FilterActivity.searchValue = null;
                    StartActivity(intent);
                    break;
                // The Routes and MyGARVILIO pages get no extra and leave the static filter state
                // unchanged.
                case Resource.Id.routes_container:
                    intent = new Intent(this, typeof(RoutesActivity)); // RoutePage
                    StartActivity(intent);
                    break;
                case Resource.Id.food_container:
                    intent = new Intent(this, typeof(ListPageActivity));
                    intent.PutExtra("PageType", "FOOD AND DRINKS");
                    FilterActivity.filterDict = null;
                    FilterActivity.searchValue = null;
                    StartActivity(intent);
                    break;
                case Resource.Id.myGARVILIO_container:
                    intent = new Intent(this, typeof(MyGARVILIOActivity));
                    StartActivity(intent);
                    break;
                default:
                    break;

            }
           
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbar, menu);
            // The first inflated item is disabled and shows only a fixed title; this assumes the
            // toolbar menu has at least one item.
            menu.GetItem(0).SetEnabled(false).SetTitle("CITY CRAFT FESTIVAL 2017");
            return true;
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            // The home button, drawn with the back icon, starts MenuActivity as a new screen
            // instead of finishing this one.
            if (id == Android.Resource.Id.Home)
            {
                Intent intent = new Intent(this, typeof(MenuActivity));
                StartActivity(intent);
            }
            // Returns true for every item, so no selection is passed on to the base class.
            return true;
        }


        /// <summary>
        /// Read by BaseActivity.OnCreate to inflate the dashboard layout.
        /// </summary>
        protected override int LayoutResource
        {
            get
            {
               return Resource.Layout.dashboard;
            }
        }
    }
}
