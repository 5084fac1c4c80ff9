// Stand-in for Mono.Android's runtime glue (Android.Runtime) and for namespaces the app imports but
// calls nothing from (Android.Util, Android.Graphics, Android.Preferences).
using System;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }

    /// <summary>Names the app's generated Resource class.</summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }
}

namespace Android.Util
{
    /// <summary>Holds the namespace; the app calls nothing in it.</summary>
    public static class Log { }
}

namespace Android.Graphics
{
    /// <summary>Holds the namespace; the app calls nothing in it.</summary>
    public static class BitmapFactory { }
}

namespace Android.Preferences
{
    /// <summary>Holds the namespace; the app calls nothing in it.</summary>
    public static class PreferenceManager { }
}
