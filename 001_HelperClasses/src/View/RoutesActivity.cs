using Android.App;

namespace GARVILIO
{
    public class RoutesActivity : Activity
    {
    }
}
