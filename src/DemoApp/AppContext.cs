using Android.Webkit;
using PublicService.Android;

namespace DemoApp
{
    /// <summary>
    /// State shared by the screens, the page bridge, the push receiver and the location listener.
    /// </summary>
    public static class AppContext
    {
        public static WebView MainWebView { get; set; }

        public static string LastedPushNotificationTitle { get; set; }

        public static string LastedPushAlert { get; set; }

        /// <summary>
        /// 0 while the camera is open, 1 once a photo is taken, anything else when it failed.
        /// </summary>
        public static int PhotographEnd { get; set; }

        /// <summary>
        /// Set by Exit for a moment, during which Back closes the main screen.
        /// </summary>
        public static bool NextToExit { get; set; }

        public static MyLocation MyLocation { get; set; }
    }
}
