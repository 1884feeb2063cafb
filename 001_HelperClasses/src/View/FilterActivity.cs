using System.Collections.Generic;
using Android.App;

namespace GARVILIO
{
    public class FilterActivity : Activity
    {
        public static Dictionary<string, string> filterDict = null;
        public static string searchValue = null;
    }
}
