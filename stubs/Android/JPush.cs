// Stand-in for the JPush SDK (CN.Jpush.Android.Service, CN.Jpush.Android.Api): the push service
// itself is not here; the device delivers its broadcasts.
using Android.Content;

namespace CN.Jpush.Android.Service
{
    public class PushReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent) { }
    }
}

namespace CN.Jpush.Android.Api
{
    /// <summary>Holds the namespace; the app calls nothing in it.</summary>
    public static class JPushInterface { }
}
