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
    public class ListAdapter : BaseAdapter
    {
        private Activity context;
        private List<ddwevent> events;

        public ListAdapter(Activity _context, List<ddwevent> _events)
        {
            context = _context;
            events = _events;
        }

        public override int Count
        {
            get { return events.Count; }
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return events[position].id;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ddwevent item = events[position];
            View view = context.LayoutInflater.Inflate(Resource.Layout.list_row, parent, false);

            Validation validation = Validation.getInstance(context);
            string date = validation.convertDate(item.startDate.Day + "/" + item.startDate.Month + "/" + item.startDate.Year);
            string endDate = validation.convertDate(item.endDate.Day + "/" + item.endDate.Month + "/" + item.endDate.Year);
            if (!date.Equals(endDate))
            {
                date = date + " - " + endDate;
            }

            view.FindViewById<TextView>(Resource.Id.listTitle).Text = item.title;
            view.FindViewById<TextView>(Resource.Id.listDate).Text = date;
            if (item.imageUrl != "")
            {
                Picasso.With(context)
                    .Load(item.imageUrl)
                    .Placeholder(Resource.Drawable.placeholderEvent)
                    .Into(view.FindViewById<ImageView>(Resource.Id.listImage));
            }

            view.Click += delegate
            {
                Intent intent = new Intent(context, typeof(DetailsActivity));
                intent.PutExtra("Id", item.id);
                intent.PutExtra("ImageUrl", item.imageUrl);
                context.StartActivity(intent);
            };
            return view;
        }
    }
}
