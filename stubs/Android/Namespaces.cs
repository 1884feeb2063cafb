// Namespaces of Mono.Android and the support library that the app imports without using a member of them.
namespace Android.Animation { class Unused { } }
namespace Android.Hardware { class Unused { } }
namespace Android.Media { class Unused { } }
namespace Android.Text.Method { class Unused { } }
namespace Android.Text.Style { class Unused { } }
namespace Android.Support.V4.View.Animation { class Unused { } }
namespace Android.Support.V4.Widget { class Unused { } }
