using Android.App;

namespace GARVILIO
{
    public class NotificationsActivity : Activity
    {
    }
}
