// Stand-in for Mono.Android's Android.Provider and the Android.Manifest constants.
namespace Android.Provider
{
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";
        public const string ExtraVideoQuality = "android.intent.extra.videoQuality";
    }

    /// <summary>Holds the name; the app calls nothing in it.</summary>
    public static class ContactsContract { }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
