using Android.App;

namespace GARVILIO
{
    public class MyGARVILIOActivity : Activity
    {
    }
}
