/*
 * Drives the app through its filter screen: each test opens a list, picks values row by row,
 * applies them and reads back the titles, the empty-list message or the filter summary. Choices
 * made on the filter screen are still there when it is reopened, so later steps in a test build on
 * earlier ones. The sort menu is used to check whether a sort keeps or drops the filter. The
 * search path uses the same screen with a text field added.
 */
using Xunit;

namespace Tests
{
    /// <summary>FilterActivity: filtering a list, and the search.</summary>
    public class FilterTests : AppTests
    {
        /// <summary>
        /// Picks a filter value in two taps: the first row opens a group and the second selects a
        /// value inside it. Row 0 of a group is its "all" entry, since the filter builders list it
        /// first.
        /// </summary>
        void Choose(int group, int value)
        {
            phone.Row(group);
            phone.Row(value);
        }

        [Fact]
        public void Exhibitions_filtered_to_nothing_then_by_location_then_by_all_locations()
        {
            phone.Launch();
            phone.Tap("exhibition_container");
            phone.Tap("Tab2");
            // Theme row 2 together with location row 3 matches no exhibition, so the empty message
            // is expected.
            Choose(0, 2);
            Choose(1, 3);
            phone.Tap("applyFilter");
            Assert.Equal("No events found", phone.Text("textShowNoData"));

            // Only the theme is set back to all here. Location row 3 is still chosen, which is why
            // just two titles remain and the menu icon keeps its filtered form.
            phone.Tap("Tab2");
            Choose(0, 0);
            phone.Tap("applyFilter");
            Assert.Equal(new[] { "Light Lines", "Homes of Tomorrow" }, phone.Texts("listTitle"));
            Assert.Empty(phone.Texts("textShowNoData"));
            Assert.Contains("menu itemFilter \"FILTER\" icon=filtericon_filtered", phone.Screen());

            phone.Menu("itemFilter");
            // The summary shows the chosen value of each group, proving the location choice
            // survived reopening the screen.
            Assert.Equal(new[] { "All Themes", "Van Abbemuseum", "All Categories" }, phone.Texts("filterValue"));
            Choose(1, 0);
            phone.Tap("applyFilter");
            // With every group back at all, all four exhibitions return and the icon drops its
            // filtered form.
            Assert.Equal(4, phone.Texts("listTitle").Length);
            Assert.Contains("menu itemFilter \"FILTER\" icon=Filter", phone.Screen());
        }

        [Fact]
        public void Activities_filtered_by_theme_stay_filtered_when_sorted()
        {
            // Marks events 5 and 6 as today. The theme filter leaves events 4 and 5, so the today
            // sort (Sort2) can keep only event 5, the single title asserted below.
            Start(Today(5, 6));
            phone.Launch();
            phone.Tap("activities_container");
            phone.Menu("itemFilter");
            Choose(0, 3);
            phone.Tap("applyFilter");
            Assert.Equal(new[] { "Design Talks: Cities", "Bike Lab Workshop" }, phone.Texts("listTitle"));
            phone.Menu("itemSort");
            phone.Tap("Sort1");
            Assert.Equal(new[] { "Design Talks: Cities", "Bike Lab Workshop" }, phone.Texts("listTitle"));
            phone.Menu("itemSort");
            phone.Tap("Sort2");
            Assert.Equal(new[] { "Design Talks: Cities" }, phone.Texts("listTitle"));
            phone.Menu("itemSort");
            phone.Tap("Sort1");
            Assert.Equal(new[] { "Design Talks: Cities", "Bike Lab Workshop" }, phone.Texts("listTitle"));
        }

        [Fact]
        public void Music_filtered_by_date_keeps_the_date_near_me_but_not_today()
        {
            Start(Today(9));
            phone.Launch();
            phone.Tap("garvilioMusic_container");
            phone.Tap("Tab2");
            // Date row 5 leaves one event. Sort2 then shows a different event, so the date choice
            // does not carry into that sort, while Sort1 brings the filtered result back.
            Choose(0, 5);
            phone.Tap("applyFilter");
            Assert.Equal(new[] { "Jazz at the Heuvel" }, phone.Texts("listTitle"));
            phone.Menu("itemSort");
            phone.Tap("Sort2");
            Assert.Equal(new[] { "Synth Garden" }, phone.Texts("listTitle"));
            phone.Menu("itemSort");
            phone.Tap("Sort1");
            Assert.Equal(new[] { "Jazz at the Heuvel" }, phone.Texts("listTitle"));
        }

        [Fact]
        public void Search_by_word_refined_by_type_by_category_and_for_nothing()
        {
            phone.Launch();
            phone.Menu("home");
            phone.Tap("search");
            Assert.StartsWith("activity FilterActivity title \"SEARCH\"", phone.Screen());
            phone.Type("searchText", "design");
            phone.Tap("applyFilter");
            Assert.StartsWith("activity ListPageActivity title \"SEARCH\"", phone.Screen());
            Assert.Equal(new[] { "Design Talks: Cities", "Design Diner" }, phone.Texts("listTitle"));

            phone.Tap("Tab2");
            // The search text typed earlier is still in place after the filter screen is reopened
            // from the results.
            Assert.Equal("design", phone.Text("searchText"));
            Choose(3, 2);
            phone.Tap("applyFilter");
            Assert.Equal(new[] { "Design Talks: Cities" }, phone.Texts("listTitle"));

            // Back returns to the filter screen with the earlier choices kept, so the text is
            // cleared explicitly before filtering by group 1.
            phone.Back();
            phone.Type("searchText", "");
            Choose(1, 3);
            phone.Tap("applyFilter");
            Assert.Equal(new[] { "Design Talks: Cities", "Light Lines", "Homes of Tomorrow" }, phone.Texts("listTitle"));

            phone.Back();
            phone.Type("searchText", "no such event");
            phone.Tap("applyFilter");
            Assert.Equal("No events found", phone.Text("textShowNoData"));
        }
    }
}
