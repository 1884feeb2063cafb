/*
 * Loads the routes once in OnCreate and shows each one as a tile with its English title and a
 * square-cropped image. Tapping a tile opens ListPageActivity for that route, passing on the
 * route's id and title.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using WELMERIX;

namespace GARVILIO
{
    /// <summary>
    /// The festival's routes in a grid; a route opens the list of its events
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppThemeWhite", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RoutesActivity : BaseActivity
    {
        private ExpandableGridView routesGrid;
        private List<ddwroute> routes;

        protected override int LayoutResource
        {
            get { return Resource.Layout.routes_page; }
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            routesGrid = FindViewById<ExpandableGridView>(Resource.Id.routesGrid);
            // The handler is registered before the routes arrive, but until then the grid has no
            // adapter and no tiles, so routes is never read while it is null.
            routesGrid.ItemClick += (sender, e) =>
            {
                Intent intent = new Intent(this, typeof(ListPageActivity));
                intent.PutExtra("routeId", routes[e.Position].id);
                // The English title also serves as the page type of the list page.
                intent.PutExtra("PageType", routes[e.Position].titleEn);
                StartActivity(intent);
            };

            // A null result becomes an empty list, so the grid shows no tiles instead of failing.
            routes = await DataPool.getInstance(this).getRoutes() ?? new List<ddwroute>();
            // Tiles use RowAdapter, so each tile is a new route_tile view that is filled on every
            // GetView call.
            routesGrid.Adapter = new RowAdapter<ddwroute>(this, routes, Resource.Layout.route_tile, (view, route) =>
            {
                view.FindViewById<TextView>(Resource.Id.routeTitle).Text = route.titleEn;
                Picasso.With(this)
                    .Load(route.imageUrl)
                    .Transform(new CropSquareTransformation())
                    .Placeholder(Resource.Drawable.placeholderEvent)
                    .Into(view.FindViewById<ImageView>(Resource.Id.routeImage));
            });
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home) OnBackPressed();
            return true;
        }

        protected override void setActionBar()
        {
            SupportActionBar.Title = "ROUTES";
            SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.actionBarWhiteDrawable));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_chevron_left_black_24dp);
        }
    }
}
