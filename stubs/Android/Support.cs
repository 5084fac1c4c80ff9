// Stand-in for the Android Support libraries (V4.App, V4.Content, V7.App).
using Android.App;
using Android.Content;
using StandIn;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int CheckSelfPermission(Context context, string permission)
        {
            return (int)(Device.IsGranted(permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied);
        }
    }
}

namespace Android.Support.V4.App
{
    /// <summary>The user is asked; nobody answers here, so nothing is granted.</summary>
    public static class ActivityCompat
    {
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Device.Record("permission request " + string.Join(",", permissions));
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity { }
}
