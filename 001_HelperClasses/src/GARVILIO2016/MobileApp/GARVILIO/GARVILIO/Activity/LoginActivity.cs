using Android.App;

namespace GARVILIO
{
    public class LoginActivity : Activity
    {
    }
}
