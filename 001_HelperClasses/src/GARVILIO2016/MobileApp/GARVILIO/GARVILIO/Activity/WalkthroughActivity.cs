using Android.App;

namespace GARVILIO
{
    public class WalkthroughActivity : Activity
    {
    }
}
