/*
 * Binds event rows through RowAdapter: fill writes one event's title, date range and image into a
 * newly inflated list_row, and makes a tap start DetailsActivity with the event's id and image
 * url.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Square.Picasso;
using WELMERIX;

namespace GARVILIO
{
    /// <summary>
    /// A row per event: image, title and dates; a tap opens the event's details
    /// </summary>
    public class ListAdapter : RowAdapter<ddwevent>
    {
        public ListAdapter(Activity context, List<ddwevent> events)
            : base(context, events, Resource.Layout.list_row, (view, item) => fill(context, view, item))
        {
        }

        private static void fill(Activity context, View view, ddwevent item)
        {
            Validation validation = Validation.getInstance(context);
            // The dates are rebuilt as d/M/yyyy text so that convertDate can reformat them; an end
            // on the same day shows one date, otherwise the row reads start - end.
            string date = validation.convertDate(item.startDate.Day + "/" + item.startDate.Month + "/" + item.startDate.Year);
            string endDate = validation.convertDate(item.endDate.Day + "/" + item.endDate.Month + "/" + item.endDate.Year);
            if (!date.Equals(endDate))
            {
                date = date + " - " + endDate;
            }

            view.FindViewById<TextView>(Resource.Id.listTitle).Text = item.title;
            view.FindViewById<TextView>(Resource.Id.listDate).Text = date;
            // With an empty url, the layout's own image stays in place.
            if (item.imageUrl != "")
            {
                Picasso.With(context)
                    .Load(item.imageUrl)
                    .Placeholder(Resource.Drawable.placeholderEvent)
                    .Into(view.FindViewById<ImageView>(Resource.Id.listImage));
            }

            // RowAdapter inflates a new view for every row, so this handler is attached once per
            // view and never stacks.
            view.Click += delegate
            {
                Intent intent = new Intent(context, typeof(DetailsActivity));
                intent.PutExtra("Id", item.id);
                intent.PutExtra("ImageUrl", item.imageUrl);
                context.StartActivity(intent);
            };
        }
    }
}
