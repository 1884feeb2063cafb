/*
 * Builds and posts a system notification that plays the default sound and clears when tapped.
 * Tapping it either opens DetailsActivity for an event id or fires the intent Share.getLink builds
 * for a link. Both overloads post under notification id 0, so a new notification replaces the one
 * on screen. Any exception is caught and dropped, so nothing reaches the caller.
 */
using Android.App;
using Android.Content;

namespace GARVILIO
{
    public class Notifications
    {
        private Context context;

        /// <summary>
        /// Returns a new object on each call. The stored context is read only by the event-id
        /// overload of notify.
        /// </summary>
        public static Notifications getInstance(Context _context)
        {
            Notifications objInstance = new Notifications()
            {
                context = _context
            };
            return objInstance;
        }

        public void notify(string title, string message, int eventId, int icon)
        {
            try
            {
                var intent = new Intent(context, typeof(DetailsActivity));
                // DetailsActivity receives the event through the "Id" extra. UpdateCurrent
                // rewrites the extras of a matching pending intent, so the newest id is delivered.
                intent.PutExtra("Id", eventId);
                var pendingIntent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

                Notification notification = new Notification.Builder(context)
                    .SetContentIntent(pendingIntent)
                    .SetContentTitle(title)
                    .SetContentText(message)
                    .SetDefaults(NotificationDefaults.Sound)
                    .SetSmallIcon(icon)
                    .SetAutoCancel(true)
                    .Build();

                NotificationManager notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                notificationManager.Notify(0, notification);
            }
            catch (System.Exception ex) { }
        }

        public void notify(Context context, string title, string message, string link, int icon)
        {
            try
            {
                // Uses the context argument rather than the stored one, and Share.getLink alone
                // decides the tap target.
                Intent intent = Share.getLink(context, link);
                var pendingIntent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.OneShot);

                Notification notification = new Notification.Builder(context)
                    .SetContentIntent(pendingIntent)
                    .SetContentTitle(title)
                    .SetContentText(message)
                    .SetDefaults(NotificationDefaults.Sound)
                    .SetSmallIcon(icon)
                    .SetAutoCancel(true)
                    .Build();

                NotificationManager notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                notificationManager.Notify(0, notification);
            }
            catch (System.Exception ex) { }
        }
    }
}
