/*
 * Lets the user pick one value in each filter group and, on apply, turns those picks into the
 * key-value filter a list page uses. init loads the groups named by the FilterOf extra and
 * restores earlier picks. choices[i] holds the index of the value picked in group i, and openGroup
 * says whether the list shows the groups or one group's values. OnItemClick switches between those
 * two views, back steps from values to groups, and OnClick publishes the result through static
 * fields that ListPageActivity shares.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using WELMERIX;

namespace GARVILIO
{
    /// <summary>
    /// Filter groups of a list page (From "List"), or the search with all filters (From "SEARCH").
    /// A group row opens its values; a value row chooses it; apply hands the choice to the list.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppThemeWhite", ScreenOrientation = ScreenOrientation.Portrait)]
    public class FilterActivity : BaseActivity, View.IOnClickListener
    {
        /// <summary>
        /// These are static so the list page can read the applied filter and search text after this
        /// activity is gone.
        /// </summary>
        public static Dictionary<string, string> filterDict = null;
        public static string searchValue = null;

        private List<filter> filters = new List<filter>();
        private int[] choices;
        /// <summary>
        /// It is -1 while the group list is shown; otherwise it is the index of the group whose
        /// values are listed.
        /// </summary>
        private int openGroup = -1;
        private string FilterOf;
        private string From;

        private ListView filterList;
        private EditText searchText;
        private TextView applyFilter;

        protected override int LayoutResource
        {
            get { return Resource.Layout.filter_page; }
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            init();
        }

        private async void init()
        {
            FilterOf = Intent.GetStringExtra("FilterOf");
            From = Intent.GetStringExtra("From");
            filterList = FindViewById<ListView>(Resource.Id.filterList);
            searchText = FindViewById<EditText>(Resource.Id.searchText);
            applyFilter = FindViewById<TextView>(Resource.Id.applyFilter);
            filterList.ItemClick += OnItemClick;

            if (FilterOf == "SEARCH")
            {
                searchText.Visibility = ViewStates.Visible;
                searchText.Text = searchValue ?? "";
            }

            // Any other FilterOf, including SEARCH, loads every filter group.
            switch (FilterOf)
            {
                case "EXHIBITIONS":
                    filters = await DataPool.getInstance(this).getExhibitionFilter();
                    break;
                case "ACTIVITIES":
                    filters = await DataPool.getInstance(this).getActivitiesFilter();
                    break;
                case "GARVILIO MUSIC":
                    filters = await DataPool.getInstance(this).getGarvilioMusicFilter();
                    break;
                case "FOOD AND DRINKS":
                    filters = await DataPool.getInstance(this).getFoodNDrinksFilter();
                    break;
                default:
                    filters = await DataPool.getInstance(this).getAllFilters();
                    break;
            }

            // Earlier picks are reused only when their length matches this page's group count, and
            // the clone keeps unapplied changes from altering them. A new array of zeros picks the
            // first value of each group.
            choices = (ListPageActivity.selectedFilters != null && ListPageActivity.selectedFilters.Length == filters.Count)
                ? (int[])ListPageActivity.selectedFilters.Clone() : new int[filters.Count];
            showGroups();
            // The listener is set only after the groups and choices exist, so apply never runs
            // with a null choices array.
            applyFilter.SetOnClickListener(this);
        }

        /// <summary>
        /// Rows of two texts: a group and its choice, or a value and whether it is chosen
        /// </summary>
        private void showRows(List<string[]> rows)
        {
            filterList.Adapter = new RowAdapter<string[]>(this, rows, Resource.Layout.filter_row, (view, row) =>
            {
                view.FindViewById<TextView>(Resource.Id.filterTitle).Text = row[0];
                view.FindViewById<TextView>(Resource.Id.filterValue).Text = row[1];
            });
        }

        private void showGroups()
        {
            openGroup = -1;
            // Labels come from the keys of values and the sent value from the values of the same
            // entries, so one index in choices names both.
            showRows(filters.Select((f, i) => new string[] { f.title, f.values.Keys.ElementAt(choices[i]) }).ToList());
        }

        private void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if (openGroup == -1)
            {
                openGroup = e.Position;
                // The current pick is marked with the chosen string; a row's position here is the
                // index that gets stored in choices.
                showRows(filters[openGroup].values.Keys.Select((value, i) => new string[] { value, i == choices[openGroup] ? GetString(Resource.String.chosen) : "" }).ToList());
            }
            else
            {
                choices[openGroup] = e.Position;
                showGroups();
            }
        }

        public void OnClick(View v)
        {
            if (v.Id != Resource.Id.applyFilter) return;

            var chosen = new Dictionary<string, string>();
            for (int i = 0; i < filters.Count; i++)
            {
                string value = filters[i].values.Values.ElementAt(choices[i]);
                // A pick whose value is all adds nothing, so that group does not filter. Add
                // throws if two groups share a key or one is named search.
                if (value != "all") chosen.Add(filters[i].key, value);
            }
            // Example: a group keyed k with value x picked, another group left at all, and search
            // text t give {k: x, search: t}.
            if (searchText.Text != "") chosen.Add("search", searchText.Text);

            filterDict = chosen;
            searchValue = searchText.Text;
            ListPageActivity.selectedFilters = choices;

            // When opened from a list page, the flag and Finish return to that page; otherwise a
            // new list page opens in search mode.
            if (From == "List")
            {
                ListPageActivity.reload = true;
                Finish();
            }
            else
            {
                Intent intent = new Intent(this, typeof(ListPageActivity));
                intent.PutExtra("PageType", "SEARCH");
                StartActivity(intent);
            }
        }

        public override void OnBackPressed()
        {
            // Back from a value list returns to the groups instead of leaving the screen.
            if (openGroup != -1) showGroups();
            else base.OnBackPressed();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The up arrow goes through OnBackPressed, so it also closes an open group first.
            if (item.ItemId == Android.Resource.Id.Home) OnBackPressed();
            return true;
        }

        protected override void setActionBar()
        {
            SupportActionBar.Title = Intent.GetStringExtra("From") == "SEARCH" ? "SEARCH" : "FILTER";
            SupportActionBar.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.actionBarWhiteDrawable));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_chevron_left_black_24dp);
        }
    }
}
