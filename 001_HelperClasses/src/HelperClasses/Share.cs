/*
 * Static helpers that start other apps through intents: opening a link, writing a mail, and
 * sharing a screenshot of an activity.
 */
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace GARVILIO
{
    public static class Share
    {
        public static Intent getLink(Context context, string link)
        {
            return new Intent(Intent.ActionView, Android.Net.Uri.Parse(link));
        }

        public static void openLink(Context context, string url)
        {
            // Starting the view intent throws if no installed app can handle the url.
            context.StartActivity(getLink(context, url));
        }

        public static void sendMail(Context context, string to, string subject)
        {
            // A mailto: uri sent with SENDTO leaves only mail apps to handle it; the subject goes
            // along as an extra.
            Intent intent = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + to));
            intent.PutExtra(Intent.ExtraSubject, subject);
            context.StartActivity(intent);
        }

        /// <summary>
        /// Saves a screenshot of the activity and offers it to share
        /// </summary>
        public static void shareScreen(Activity activity)
        {
            View screen = activity.Window.DecorView.RootView;
            // The bitmap takes the root view's current size, so the screen must already be laid
            // out.
            Bitmap bitmap = Bitmap.CreateBitmap(screen.Width, screen.Height, Bitmap.Config.Argb8888);
            screen.Draw(new Canvas(bitmap));

            // The same file name is used every time, and FileMode.Create overwrites the previous
            // screenshot.
            Java.IO.File file = new Java.IO.File(Android.OS.Environment.ExternalStorageDirectory, "garvilio_screenshot.png");
            using (FileStream stream = new FileStream(file.AbsolutePath, FileMode.Create))
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, stream);
            }

            Intent intent = new Intent(Intent.ActionSend);
            intent.SetType("image/png");
            intent.PutExtra(Intent.ExtraStream, Android.Net.Uri.FromFile(file));
            // The chooser asks the user which app to use every time.
            activity.StartActivity(Intent.CreateChooser(intent, "Share via"));
        }
    }
}
